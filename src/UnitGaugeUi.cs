/*
 * Shows a unit's HUD gauges: level, emblem, HP, action and skill charge, plus a grid of buff
 * icons. HP updates go to one of two gauges chosen by the deck mode flag. Every action bar update
 * also feeds the same fraction into the skill gauge. The skill gauge is anchored by the turn
 * counts that SetSkillTurnCount stores. Buff icons are kept one per buff type in a dictionary.
 * Each add or remove re-centres the icon grid from a default position captured in Init.
 */
using UnityEngine;
using System.Collections.Generic;
using uTools;

namespace Sentai {
  public class UnitGaugeUi : FollowHudControl {
    [SerializeField]
    private CanvasGroup group;
    [SerializeField]
    private UnityEngine.UI.Text unitLevel;
    [SerializeField]
    private EmblemModel emblem;
    [SerializeField]
    private GameObject skillTurnObject;
    [SerializeField]
    private UnityEngine.UI.Text skillName;
    [SerializeField]
    private UnityEngine.UI.Image skillGauge;
    [SerializeField]
    private FilledGauge unitHpGauge;
    [SerializeField]
    private FilledGauge unitDeckHpGauge;
    [SerializeField]
    private FilledGauge unitActionGauge;
    [SerializeField]
    private RectTransform buffIconLayoutRoot;
    [SerializeField]
    private GameObject buffIconPrefab;
    [SerializeField]
    private UiShake _shake;

    /// <summary>
    /// Icons per row in the buff grid; AdjustIconLayoutPosition divides by it, so it must stay
    /// above zero.
    /// </summary>
    protected int buffIconColumns = 2;

    /// <summary>
    /// Captured by Init; the layout root is offset from this position rather than from its current
    /// one, so repeated adjustments never accumulate.
    /// </summary>
    private Vector2 buffIconLayoutRootDefaultPos;

    /// <summary>
    /// Skill charge turn counts set by SetSkillGaugeBase; a max of zero or less leaves the skill
    /// gauge untouched.
    /// </summary>
    private int skillTurnMax;
    private int skillTurnCurrent;

    /// <summary>
    /// One icon per buff type, keyed by the type's integer value, so a type can show at most one
    /// icon.
    /// </summary>
    private Dictionary<int,BuffIcon> buffIcons = new Dictionary<int, BuffIcon>();

    /// <summary>
    /// Routes every HP update to the deck gauge or the unit gauge, depending on the flag last set
    /// by SetDeckMode.
    /// </summary>
    private FilledGauge hpGauge{
      get { return isDeckMode ? unitDeckHpGauge : unitHpGauge; }
    }

    private bool isDeckMode;

    public UiShake shake {
      get{ return _shake; }
    }

    void Start(){
      Init ();
    }

    /// <summary>
    /// Must run before any icon is added or removed, since layout positions are computed from the
    /// value stored here; Start calls it automatically.
    /// </summary>
    public void Init(){
      buffIconLayoutRootDefaultPos = buffIconLayoutRoot.anchoredPosition;
    }

    public void SetVisibility(bool visibility){
      gameObject.SetActive (visibility);
    }

    /// <summary>
    /// Deck mode shows only the deck HP gauge and hides the unit HP and action gauges; the HP
    /// update methods follow the same flag.
    /// </summary>
    public void SetDeckMode(bool isDeck){
      isDeckMode = isDeck;
      unitHpGauge.gameObject.SetActive (!isDeck);
      unitActionGauge.gameObject.SetActive (!isDeck);
      unitDeckHpGauge.gameObject.SetActive (isDeck);
    }

    public void SetAlpha(float alpha){
			group.alpha = alpha;
		}

		public void SetUnitLevel(int level){
			// D2 pads to at least two digits: 5 becomes "05", and 123 stays "123".
			unitLevel.text = level.ToString("D2");
		}

    public void UpdateHpBar(float value){
      hpGauge.UpdateGauge(value);
    }

    public void UpdateHpBar (int current, int max){
      hpGauge.UpdateGauge (current, max);
    }

    public void UpdateImmediateHpBar (float value){
      hpGauge.UpdateImmediateGauge(value);
    }

    public void UpdateImmediateHpBar (int current, int max){
      hpGauge.UpdateImmediateGauge (current, max);
    }

    /// <summary>
    /// Each action bar update also drives the skill gauge with the same fraction of a turn; the int
    /// overloads pass current/max, so 3 of 6 gives 0.5.
    /// </summary>
    public void UpdateActionBar(float value){
      unitActionGauge.UpdateGauge(value);
      UpdateSkillGauge (value);
    }

    public void UpdateActionBar (int current, int max){
			unitActionGauge.UpdateGauge (current, max);
      UpdateSkillGauge ((float)current/(float)max);
		}

    public void UpdateImmediateActionBar(float value){
      unitActionGauge.UpdateImmediateGauge(value);
      UpdateSkillGauge (value);
    }

    public void UpdateImmediateActionBar (int current, int max){
			unitActionGauge.UpdateImmediateGauge (current, max);
      UpdateSkillGauge ((float)current/(float)max);
		}

    public void SetSkillGaugeBase(int current, int max){
      skillTurnMax = max;
      skillTurnCurrent = current;
      // Resets the fill to the start of the current turn with no partial progress.
      UpdateSkillGauge (0f);
    }

    public void UpdateSkillGauge(float time){
      if (skillTurnMax > 0) {
        // Fill is the completed turns plus the part of the running turn, both over the max: with
        // max 4, current 3 and time 0.5 the fill is 1/4 + 0.125 = 0.375.
        skillGauge.fillAmount = (float)(skillTurnMax-skillTurnCurrent)/(float)skillTurnMax + time/skillTurnMax;
      }
    }

    public void AddBuffIcon(Buff buff){
      // Repeated calls for a buff type that already has an icon do nothing; changes go through
      // UpdateBuffIcon.
      if (!buffIcons.ContainsKey ((int)buff.buffType)) {
        // Converts accumulated points into the remaining share: point 1 of 4 gives 0.25, shown as
        // 0.75; a ratio of zero or below shows 0.
        float point = (float)buff.point / (float)buff.GetNeedPoint ();
        if (point <= 0f) {
          point = 0f;
        } else {
          point = 1f - point;
        }
        GameObject obj = Instantiate (buffIconPrefab);
        obj.SetActive (true);
        BuffIcon icon = obj.GetComponent<BuffIcon> ();
        icon.SetIcon ((int)buff.buffType, buff.turn, point);
        buffIcons.Add ((int)buff.buffType, icon);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position under the new parent.
        obj.transform.SetParent (buffIconLayoutRoot, false);
        obj.transform.localScale = Vector3.one;
        // The layout shift is applied before the pop-in scale tween starts.
        AdjustIconLayoutPosition ();
        obj.GetComponent<uTweenScale> ().RePlay (PlayDirection.Forward);
      }
    }

    public void UpdateBuffIcon(Buff buff){
      float point = (float)buff.point / (float)buff.GetNeedPoint ();
      // Unlike AddBuffIcon, a zero ratio maps to 0 only while at least one turn remains; with turn
      // 0 it becomes 1. The dictionary indexer throws if no icon was added for this type.
      if (buff.turn >= 1 && point <= 0f) {
        point = 0f;
      } else {
        point = 1f - point;
      }
      buffIcons[(int)buff.buffType].UpdateIcon (buff.turn, point);
    }

    public void RemoveBuffIcon(int buffType){
      if (buffIcons.ContainsKey (buffType)) {
        BuffIcon icon = buffIcons [buffType];
        buffIcons.Remove (buffType);
        // The entry is removed first, so the layout count below already excludes this icon even
        // though Destroy takes effect later in the frame.
        Destroy (icon.gameObject);
        AdjustIconLayoutPosition ();
      }
    }

    public void RemoveAllBuffIcon(){
      foreach (BuffIcon icon in buffIcons.Values) {
        Destroy (icon.gameObject);
      }
      buffIcons.Clear ();
      AdjustIconLayoutPosition ();
    }

    protected virtual void AdjustIconLayoutPosition(){
      // Integer division gives the rows beyond the first: 1–2 icons give 0, 3 give 1, 5 give 2,
      // and with no icons (-1)/2 truncates to 0. Each extra row raises the root by 32 units.
      int rows = (buffIcons.Count - 1) / buffIconColumns;
      Vector2 pos = buffIconLayoutRootDefaultPos;
      pos.y = buffIconLayoutRootDefaultPos.y + 32f * rows;
      buffIconLayoutRoot.anchoredPosition = pos;
    }

    public void SetEmblem(MCard masterCard){
      if (emblem == null) {
        return;
      }
      // Looks up the card's character entry to pick the emblem's color and sid.
      MCharacter masterCharacter = MasterDataCharacter.GetCharacterData(masterCard.chid);
      emblem.SetEmblem ((Character.Color)masterCharacter.color,masterCharacter.sid);
    }

    public void SetSkillTurnCount(int count,int skillId){
      if (skillTurnObject == null) {
        return;
      }
      if (count >= 0) {
        // The count is shifted by one before it becomes the current turn: count 0 with a ct of 3
        // gives fill (3-1)/3, about 0.67. A negative count hides the turn display instead.
        count += 1;
        MSkill masterSkill = MasterDataSkill.GetSKillData (skillId);
        SetSkillGaugeBase (count, masterSkill.ct);
        skillTurnObject.SetActive (true);
      } else {
        skillTurnObject.SetActive (false);
      }
    }

    public void SetSkilName(int skillId){
      // Guarded by the turn object rather than the name text; an unknown skill id leaves the
      // previous name in place.
      if (skillTurnObject == null) {
        return;
      }
      MSkill masterSkill = MasterDataSkill.GetSKillData (skillId);
      if (masterSkill == null) {
        return;
      }
      skillName.text = masterSkill.name;
    }
	}
}
