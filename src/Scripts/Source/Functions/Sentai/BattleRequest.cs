/*
 * Sends battle start, restart and end requests to the server through a request queue pack, and
 * applies each response to local state. Each public entry point stores the caller's callbacks in
 * static fields and builds a pack whose completion and failure handlers read those fields. It then
 * adds one request with a response handler and starts the pack. A saved Restart record tracks the
 * stage in progress: it is written at start, marked RESTART when the start response arrives, and
 * reset to stage 0 after an end or certain battle errors. Because the callbacks are static, a new
 * call replaces those of any request still in flight.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	public class BattleRequest
	{
		/// <summary>
		/// Set by Start and read by StartRequestComplete. Restart does not use it and hands its
		/// callback to the pack directly.
		/// </summary>
		private static Action StartRequestCompleteAction;
		private static Action<BattleForm> EndRequestCompleteAction;
		private static Action<ErrorDto> ErrorCompleteAction;

		/// <summary>
		/// Holds the response from EndRequest so that EndRequestComplete can pass it to the caller
		/// when the pack finishes.
		/// </summary>
		private static BattleForm endBattleForm;

		private BattleRequest(){
		}

		public static BattleRequest Instance { get { return Singleton<BattleRequest>.Instance; } }

		public static void Start(int stageId, int retryFlag,
		                         Action RequestComplete, Action<ErrorDto> RequestFailed = null)
		{
			MStage stage = MasterDataStage.GetStageData (stageId);
			// Stages whose mode is 3 get no restart record. Every other stage saves one for this
			// stage before the request is sent.
			if (stage.mode != 3) {
				Restart restart = new Restart (stageId);
				Data.Save<Restart> (Data.Key.RESTART_STATE, restart);
			}
				
			// Cleared so that an earlier battle's start data is not left in place before the new
			// response fills it in.
			BattleStageManager.info = null;

			StartRequestCompleteAction = RequestComplete;
			ErrorCompleteAction = RequestFailed;

			RequestQueuePack pack = Api.CreateReqeustQueuePack (StartRequestComplete, StartRequestFailed);

			// 開始時のデータ置き換え
			RegistBattleStartDto dto = new RegistBattleStartDto ();

			dto.stageId = stageId;
			dto.retryFlag = retryFlag;

			// A retryFlag of 0 uses the plain start handler, and 1 uses the restart handler, which
			// also refreshes deck data. Any other value adds no request data to the pack.
			switch(retryFlag){
			case 0:
				Api.AddReqeustQueueData<BattleForm>(pack, dto, StartRequest);
				break;

			case 1:
				Api.AddReqeustQueueData<BattleForm>(pack, dto, RestartRequest);
				break;
			}

			ServerData.RequestAddDataPack (pack, "stageid_" + stageId, SceneChangeManager.CurrentStageIndex);

			LogManager.RequestLog(pack);

			Api.StartReqeustQueuePack (pack);
		}

		private static void StartRequest(BattleForm form){
			// Every enemy card in every battle of the start data is merged into the deck manager
			// before the stage master data is looked up.
			BattleStageManager.info = form.battleStartDto;

			List<BattleDto> battleDtos = form.battleStartDto.listBattleDto;
			for(int i = 0, size = battleDtos.Count; i < size; i++){
				List<EnemyDto> enemys = battleDtos[i].listEnemyDto;
				for(int j = 0, enemysCount = enemys.Count; j < enemysCount; j++){
					DeckManager.UpdateUserCardDto(enemys[j].enemyCardDto);
				}
			}

			BattleStageManager.mStage = MasterDataStage.GetStageData(form.battleStartDto.stageId);
			MStage stage = MasterDataStage.GetStageData(form.battleStartDto.stageId);
			if(stage.mode != 3){
				// Loads the record that Start saved, or creates a new one for this stage if none
				// exists, and marks it RESTART.
				Restart restart = Data.Load<Restart> (Data.Key.RESTART_STATE, new Restart (form.battleStartDto.stageId));
				restart.state = Sentai.Restart.State.RESTART;
				Data.Save<Restart> (Data.Key.RESTART_STATE, restart);
			}
		}

		private static void StartRequestFailed(ErrorDto errorDto){
			// These battle errors reset the restart record to stage 0. Every error is then passed
			// to the caller's failure callback, if one was given.
			if(errorDto.errorType == ErrorTypeConst.ERR_BATTLE_V_ENERGY
				|| errorDto.errorType == ErrorTypeConst.ERR_BATTLE_CONSUME_ITEM
				|| errorDto.errorType == ErrorTypeConst.ERR_BATTLE_DECK_CARD
				|| errorDto.errorType == ErrorTypeConst.ERR_BATTLE_REPEAT
				|| errorDto.errorType == ErrorTypeConst.ERR_BATTLE_FINISH
				|| errorDto.errorType == ErrorTypeConst.ERR_BATTLE_RESTART
				|| errorDto.errorType == ErrorTypeConst.ERR_BATTLE_NO_DATA){
				Data.Save<Restart> (Data.Key.RESTART_STATE, new Restart (0));
			}
			if(ErrorCompleteAction != null){
				ErrorCompleteAction.Invoke(errorDto);
			}
		}

		private static void StartRequestComplete(){
			StartRequestCompleteAction.Invoke();
		}

		public static void Restart(int stageId,
		                           Action RequestComplete, Action<ErrorDto> RequestFailed = null)
		{
			BattleStageManager.info = null;
			ErrorCompleteAction = RequestFailed;

			// The caller's callback serves directly as the pack completion handler, while failures
			// still go through StartRequestFailed.
			RequestQueuePack pack = Api.CreateReqeustQueuePack (RequestComplete, StartRequestFailed);

			RegistBattleRestartDto dto = new RegistBattleRestartDto ();
			dto.stageId = stageId;

			Api.AddReqeustQueueData<BattleForm>(pack, dto, RestartRequest);

			LogManager.RequestLog(pack);

			Api.StartReqeustQueuePack (pack);
		}

		private static void RestartRequest(BattleForm form){
			StartRequest (form);
			// もう一度やるでデッキカードに変更があるので、データ更新
			BattleUserDto battleUser = form.battleUserDto;
			DeckForm deckForm = new DeckForm();
			deckForm.listUserCardDto = battleUser.listUserCardDto;
			deckForm.listUserLegendiaDto = battleUser.listUserLgdDto;
			deckForm.listUserDeckDto = battleUser.listUserDeckDto;

			DeckManager.CardsUpdate(deckForm);
			DeckManager.LgdsUpdate(deckForm);
			DeckManager.AllDeckUpdate(deckForm);
		}

		/// <summary>
		/// Sent to the server as its int value. BATTLE is 0 and each later member counts up, so
		/// BATTLE_CLEAR is 1 and BOSS_CLEAR is 7.
		/// </summary>
		public enum Flag{
			BATTLE = 0,
			BATTLE_CLEAR,
			BATTLE_GAME_OVER,
			BATTLE_GIVE_UP,
			BATTLE_RESET,
			TIME_UP,
			TIME_OVER,
			BOSS_CLEAR
		}

		public static void End(int stageId, Flag flag, float playTime,
		                       Action<BattleForm> RequestComplete, Action<ErrorDto> RequestFailed = null){
			BattleRecordManager.Save("CLEAR_TIME", playTime);

			EndRequestCompleteAction = RequestComplete;
			ErrorCompleteAction = RequestFailed;

			RequestQueuePack pack = Api.CreateReqeustQueuePack(EndRequestComplete, StartRequestFailed);

			// clear時のデータ置き換え
			RegistBattleClearDto dto = new RegistBattleClearDto();
			dto.stageId = stageId;
			dto.battleFlag = (int)flag;
			dto.battleRecord = BattleRecordManager.ToJson();
			dto.continueQuantity = 0;
			Api.AddReqeustQueueData<BattleForm>(pack, dto, EndRequest);

			// A clear of one of the tutorial stages adds that stage's tutorial request to the same
			// pack.
			if(flag == Flag.BATTLE_CLEAR && stageId == TutorialManager.TutorialStageId_Movie1) {
				TutorialManager.TutorialMovieEnd(pack);
			}else if (flag == Flag.BATTLE_CLEAR && stageId == TutorialManager.TutorialStageId_1) {
				TutorialManager.TutorialStage1End (pack);
			}else if (flag == Flag.BATTLE_CLEAR && stageId == TutorialManager.TutorialStageId_2) {
				TutorialManager.TutorialStage2End (pack);
			}else if (flag == Flag.BATTLE_CLEAR && stageId == TutorialManager.TutorialStageId_3) {
				TutorialManager.TutorialStage3End (pack);
			}else if (flag == Flag.BATTLE_CLEAR && stageId == TutorialManager.TutorialStageId_Movie2) {
				TutorialManager.TutorialMovie2End (pack);
			}

			LogManager.RequestLog(pack);

			// A reset skips the event and mission requests that every other outcome adds.
			if(flag != Flag.BATTLE_RESET){
				WarsManager.RequestShowEvent(pack);
				AllMissionManager.RequestShowMission(pack);
			}

			Api.StartReqeustQueuePack (pack);
		}

		private static void EndRequest(BattleForm form){
			endBattleForm = form;

			// Missing bonus lists become empty lists, so callers can iterate them without null
			// checks.
			if(endBattleForm.battleClearDto.listBossBonusDto == null){
				endBattleForm.battleClearDto.listBossBonusDto = new List<BonusDto>();
			}
			if(endBattleForm.battleClearDto.listDropBonusDto == null){
				endBattleForm.battleClearDto.listDropBonusDto = new List<BonusDto>();
			}
			if(endBattleForm.battleClearDto.listStageClearBonusDto == null){
				endBattleForm.battleClearDto.listStageClearBonusDto = new List<BonusDto>();
			}

			if(endBattleForm.battleClearDto.levelUpUserDeckDto != null){
				DeckManager.DeckCardUpdate(endBattleForm.battleClearDto.levelUpUserDeckDto);
			}
		}

		private static void EndRequestComplete(){
			// The end request succeeded, so the restart record is reset to stage 0 before the
			// caller receives the form stored by EndRequest.
			Data.Save<Restart> (Data.Key.RESTART_STATE, new Restart (0));
			EndRequestCompleteAction.Invoke(endBattleForm);
		}
	}
}
