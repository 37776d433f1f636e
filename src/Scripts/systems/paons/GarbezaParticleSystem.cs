/*
 * Particle-system constants held in a static class that has only nested enums, referenced as
 * GarbezaParticleSystem.eShapeType and so on. Every member takes its value from its position,
 * starting at zero, so reordering or inserting a member changes the number of every later one.
 * Enums are scoped, so the BA_ names used in both eBillboardAhead and eBillboardAssist do not
 * clash.
 */
namespace Sentai
{
	/// <summary>パーティクルシステム定数定義</summary>
	public static class GarbezaParticleSystem
	{
		/** 形状の種類 */
		public enum eShapeType
		{
			/** 点 */
			POINT,
			/** 球面 */
			SPHERE,
			/** 円盤面 */
			DISC,
			/** 円柱 */
			CYLINDER,
			/** 線分 */
			LINE,
			/** トーラス面 */
			TORUS,
			/** 立方体面 */
			CUBE,
		};
		/// <summary>
		/// Sixteen members, numbered 0 to 15; the first two are the constant false and true cases,
		/// like the first two of eCoefficient.
		/// </summary>
		public enum eExpression
		{
			BLEND_EXP_FALSE,
			BLEND_EXP_TRUE,
			INPUT,
			INPUT_COMPLEMENT,
			OUTPUT,
			OUTPUT_COMPLEMENT,
			INPUT_AND_OUTPUT,
			COMPLEMENT_INPUT_AND_OUTPUT,
			INPUT_OR_OUTPUT,
			COMPLEMENT_INPUT_OR_OUTPUT,
			INPUT_EXOR_OUTPUT,
			COMPLEMENT_INPUT_EXOR_OUTPUT,
			INPUT_AND_OUTPUT_COMPLEMENT,
			INPUT_COMPLEMENT_AND_OUTPUT,
			INPUT_OR_OUTPUT_COMPLEMENT,
			INPUT_COMPLEMENT_OR_OUTPUT,
		};

		/** ブレンドタイプ種類 */
		public enum eBlendTypeM
		{
			/// <summary>
			/// P_NOT_BLEND is zero, the default.
			/// </summary>
			P_NOT_BLEND,
			P_BLEND,
			P_SUB,
			P_LOGIC,
		};

		/** 加工順種類 */
		public enum eAhead
		{
			/// <summary>
			/// Same six members in the same order as eBillboardAhead, so matching entries share
			/// values.
			/// </summary>
			A_SPEED,
			A_EMITTER_CENTER,
			A_EMITTER_DESIGN,
			A_PARTICLE,
			A_BA_PARTICLE,
			A_NOT_DESIGN,

		};
		/** 特殊連射種類 */
		public enum eAssist
		{
			NORMAL,
			CROSS,
		};
		/** 設定方法タイプ */
		public enum eSettingType
		{
			PRESET,
			MANUAL,
		};

		/** パーティクル設定タイプ種類 */
		public enum eParticleType
		{
			/// <summary>
			/// Seven types, from TYPE_POINT at 0 to TYPE_STRIPE_HERMITE at 6.
			/// </summary>
			TYPE_POINT,
			TYPE_LINE,
			TYPE_FREE,
			TYPE_BILLBOARD,
			TYPE_DIRECTIONAL,
			TYPE_STRIPE,
			TYPE_STRIPE_HERMITE,
		};
		/** 加工順種類BA */
		public enum eBillboardAhead
		{
			BA_SPEED,
			BA_EMITTER_CENTER,
			BA_EMITTER_DESIGN,
			BA_PARTICLE,
			BA_BA_PARTICLE,
			BA_NOT_DESIGN,

		};
		/** DirectionalAssistタイプ */
		public enum eDirectionalAssist
		{
			/// <summary>
			/// DA_NORMAL, SA_NORMAL and BA_NORMAL are each zero within their own enum.
			/// </summary>
			DA_NORMAL,
			DA_BILLBOARD,
			DA_CROSS,
		};

		/** 特殊連射種類 */
		public enum eBillboardAssist
		{
			BA_NORMAL,
			BA_Y,
			BA_DIRECTIONAL,

		};
		/** エミッタ設定グループのタイプ */
		public enum eGenType
		{
			GTYPE_PARTICLE,
			GTYPE_EMITTER,

		};
		/** アルファタイプ */
		public enum eAlphaType
		{
			/// <summary>
			/// The bracketed notes give each alpha formula; ATYPE_1 is zero, the default.
			/// </summary>
			ATYPE_1,// 始めに減算して次に加算[A->B]
			ATYPE_2,// 始めに作用して終わりに減算[(A->B)-A]
			ATYPE_3,// 始めに作用して終わりに加算[(A->B)+A]
			ATYPE_4,// 始めに作用して終わりに加算[(A->B)+A'+A]
		};
		/** フィールドの種類 */
		public enum eFieldType
		{
			/// <summary>
			/// Seven field kinds, from FIELD_GRAVITY at 0 to FIELD_RANDOM at 6.
			/// </summary>
			FIELD_GRAVITY,		//引力
			FIELD_SPEED,		//方向力
			FIELD_MAGNET,		//磁力
			FIELD_NEWTON,		//重力
			FIELD_VORTEX,		//渦巻き引力
			FIELD_SPIN,			//回転力
			FIELD_RANDOM,		//ランダム
		};

		/** 規正面の種類 */
		public enum eStandardFace
		{
			SF_XY,
			SF_XZ,
		};
		/** 回転軸の種類 */
		public enum eRotateAxis
		{
			RAXIS_X,
			RAXIS_Y,
			RAXIS_Z,
			RAXIS_XYZ,
		};
		/** 軌跡パーティクル設定*/
		/** ストライプアサイストタイプ*/
		public enum eStripeAssist
		{
			SA_NORMAL,
			SA_BILLBOARD,
			SA_CROSS,
			SA_TUBE
		};
		/** 接続部分の種類*/
		public enum eConnection
		{
			NOT_CONNECT,
			RING,
			CENTER,
		};
		/** ストライプオプション軸タイプ*/
		public enum eStripeOption_Axis
		{
			SAXIS_X,
			SAXIS_Y,
			SAXIS_Z,
			/// <summary>
			/// SAXIS_EMITTER, value 3, follows the three fixed axes.
			/// </summary>
			SAXIS_EMITTER,
		};
		/** ストライプオプションリピートタイプ*/
		public enum eStripeOption_Repeat
		{
			LENGTH,
			REPEAT,
		};
		/**ビルボードカメラロールタイプ*/
		public enum eBillboardCameraRoll
		{
			NOT_INFLUENCE,//影響を受けない
			INFLUENCE,//影響を受ける

		};
		/**係数設定用タイプ*/
		public enum eCoefficient
		{
			/// <summary>
			/// Only the first two values carry numeric notes; the rest continue from 2 to 7.
			/// </summary>
			BLEND_COEF_FALSE,//0
			BLEND_COEF_TRUE,//1
			OUTPUT_COLOR,
			OUTPUT_COLOR_COMPLEMENT,
			INPUT_ALPHA,
			INPUT_ALPHA_COMPLEMENT,
			OUTPUT_ALPHA,
			OUTPUT_ALPHA_COMPLEMENT,
		};
		/**演算設定用タイプ*/
		public enum eBlendTypeP
		{
			BLEND,
			ADD,
			MUL,
			SUB,
		};
		/**時間減退タイプ*/
		public enum eReductionType
		{
			/// <summary>
			/// With a single member, TIME_ONLY at zero is also the default.
			/// </summary>
			TIME_ONLY,
		};
	}
}
