/*
 * Animation event names kept as const strings; a const value is embedded where it is used, so a
 * change reaches other assemblies only when they are recompiled.
 */
namespace Sentai
{
	public static class SceneAnimationEvents
	{
		/// <summary>
		/// Most values drop the EV_ prefix and spell the rest in PascalCase; for example,
		/// EV_LOAD_SCENE_FILE is LoadSceneFile.
		/// </summary>
		public const string EV_LOAD_SCENE_FILE = "LoadSceneFile";
		public const string EV_LOAD_SCENE_FILE_BY_SIDE = "LoadSceneFileBySide";
		public const string EV_IS_DRAW_MAP = "IsDrawMap";
		public const string EV_WAIT_CAMERA_FRAME = "WaitCameraFrame";
		public const string EV_PLAY_SE = "PlaySE";
		public const string EV_PLAY_SE2 = "PlaySE2";
		public const string EV_PLAY_SE3 = "PlaySE3";
		public const string EV_STOP_SE = "StopSE";
		/// <summary>
		/// These break the naming pattern: EV_PE_EFFECT is StartScenePEffect and EV_PE_EFFECT_ID is
		/// StartScenePEffectId, so search by the string value.
		/// </summary>
		public const string EV_PE_EFFECT = "StartScenePEffect";
		public const string EV_PE_EFFECT_ID = "StartScenePEffectId";
		public const string EV_EFFECT_STOP = "EffectStop";
		public const string EV_EFFECT_STOP_ALL = "EffectStopAll";
		public const string EV_START_SIMPLE_BLUR = "StartSimpleBlur";
		public const string EV_START_LINE_BLUR = "StartLineBlur";
		/// <summary>
		/// EV_END_BLUR is EndPostEffBlur, not EndBlur.
		/// </summary>
		public const string EV_END_BLUR = "EndPostEffBlur";
		public const string EV_CROSSFADE = "CrossFade";
		public const string EV_SET_NEGA_FILTER = "SetNegaFilter";
		public const string EV_START_MONOCHROME = "StartMonochrome";
		public const string EV_END_MONOCHROME = "EndMonochrome";
		public const string EV_WEAPON_COLOR = "WeaponColor";
		public const string EV_CHANGE_CHARA_COLOR = "ChangeCharaColor";
		public const string EV_IS_DISP_MODEL = "IsDispModel";
		public const string EV_IS_DISP_WEAPON = "IsDispWeapon";
		public const string EV_SET_MODEL_MATERIAL_DRAW = "SetModelMaterialDraw";
		public const string EV_START_TEX_BG = "StartTexBG";
		public const string EV_DISABLE_CHARACTER = "DisableCharacter";
		public const string EV_FRAME_JUMP = "FrameJump";
		public const string EV_START_SCENE_LOCUS = "StartSceneLocus";
		public const string EV_STOP_SCENE_LOCUS_ALL = "StopSceneLocusAll";
		public const string EV_END = "End";
	}
}
