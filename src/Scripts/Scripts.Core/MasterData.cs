/*
 * Downloads changed master tables and then loads every table into its singleton.
 * RequestMasterUpdate sends an update request; the response handler MasterUpdate queues a zip and
 * an md5 file for each changed master and creates the WebClient, and the pack completion Complete
 * starts the first transfer plus a coroutine that polls the queue until it is empty or an error is
 * set. On success the new version is saved and InitializeMasterData builds every MsgPackData
 * table; if any table fails, the stored version is reset and the whole update is requested again.
 * These steps share their state only through static fields, and Complete expects files to have
 * been created by MasterUpdate.
 */
namespace Sentai
{
    using UnityEngine;
    using System.Collections;
    using Ionic.Zip;

    using System.Net;
    using System.ComponentModel;

    using System.Collections.Generic;
    using System;
    using System.IO;

    public class MasterData : SingletonMonoBehaviour<MasterData>
    {
		/// <summary>
		/// Version from the latest update response; -1 until one arrives, and saved as
		/// MASTER_VERSION only after every download succeeds.
		/// </summary>
		static int msversion = -1;

        /// <summary>
        /// Pairs a remote URL with the local path the file is written to.
        /// </summary>
        struct File
        {
            public string downloadFileName;
            public string saveFileName;
        }
        /// <summary>
        /// Pending downloads; the head is the file in flight and is dequeued only after it
        /// completes, so Count reaches zero exactly when all are done.
        /// </summary>
        static Queue<File> files;
        /// <summary>
        /// Callback run after InitializeMasterData succeeds, then cleared; it is passed along
        /// unchanged when a failed load restarts the update.
        /// </summary>
        static Action onCompleteUpdate;
        /// <summary>
        /// Download failure recorded by download; a non-null value ends the coroutine's wait loop
        /// and opens the error dialog.
        /// </summary>
        static Exception error;
        /// <summary>
        /// One WebClient reused for every file in sequence, so transfers never overlap.
        /// </summary>
        static WebClient client;
        /// <summary>
        /// File count when the queue was filled, used as the progress denominator.
        /// </summary>
        static int downloadCount;

        #region マスターアップデート

        public static void RequestMasterUpdate(Action CompleteUpdate)
        {
            // The download counter goes up here and again in Complete, and is lowered in
            // RequestCoroutine and InitializeMasterData, so one successful pass is balanced.
            ProgressManager.IncDownloadCount();

            onCompleteUpdate = CompleteUpdate;

            // Complete is registered as the pack completion and MasterUpdate as the response
            // handler for this request.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(Complete);

            UpdateMasterSetDto param = new UpdateMasterSetDto();
			Api.AddReqeustQueueData<MasterForm>(pack, param, MasterUpdate);

            Api.StartReqeustQueuePack(pack);
        }


		static AsyncCompletedEventHandler ccp;
        // update受取
        static void MasterUpdate(MasterForm masterForm)
        {
            // A fresh queue on every response, so files is non-null even when nothing changed and
            // Complete then skips downloading.
            files = new Queue<File>();

			// 新しい master version
			msversion = masterForm.msVerId;

            // Clears any failure left from a previous run before new downloads start.
            error = null;

            // With no update flag nothing is queued, and the coroutine finishes in its first frame
            // while still saving msversion.
            if (0 < masterForm.isUpdateFlag)
            {
                // master更新が存在した
                List<string> updates = masterForm.listUpdateMaster;

                for (int i = 0; i < updates.Count; i++)
                {
                    File zipfile = new File();
                    // Each master name yields two entries, zip then md5, so downloadCount is twice
                    // the number of names; the local name keeps only the text before the first
                    // underscore, e.g. abc_2 downloads zip/abc_2.bytes and saves as zip/abc.
                    zipfile.downloadFileName = Api.master + "zip/" + updates[i] + ".bytes"; // masterの名前に拡張子なし
                    zipfile.saveFileName = Data.TempSavePath + "zip/" + updates[i].Split('_')[0];
                    DirectoryUtility.SafeCreateDirectory(Data.TempSavePath + "zip/");
                    files.Enqueue(zipfile);

                    File md5file = new File();
                    md5file.downloadFileName = Api.master + "md5/" + updates[i] + ".txt"; // masterの名前に拡張子なし
                    md5file.saveFileName = Data.TempSavePath + "md5/" + updates[i].Split('_')[0];
                    DirectoryUtility.SafeCreateDirectory(Data.TempSavePath + "md5/");
                    files.Enqueue(md5file);
                }
                downloadCount = files.Count;

                // Despite the name this only creates the client; the first transfer is started by
                // download(null) from Complete.
                MasterDownloadAsync();
            }
        }


        static void MasterDownloadAsync()
        {
            client = new WebClient();
            // Each transfer passes the download method as UserState, so every completion calls it
            // to advance the queue.
            client.DownloadFileCompleted += (sender, e) =>
                {
                    var func = (e.UserState as System.Action<AsyncCompletedEventArgs>);
                    func(e);
                };
        }


        /// <summary>
        /// Called with null to start the first file and with completion args afterwards: on error
        /// or cancel it records error and stops, otherwise it dequeues the finished file, then
        /// starts whatever is at the head.
        /// </summary>
        static void download(AsyncCompletedEventArgs e)
        {
            if (e != null)
            {
                if (e.Error != null || e.Cancelled)
                {
                    error = e.Error;
                    return;
                }
                // Dequeuing only after success keeps a failed file at the head, so the retry from
                // the error dialog resumes with that same file.
                var finished = files.Dequeue();
            }

            // An empty queue ends the chain; the coroutine notices the zero count on its next
            // frame.
            if (files.Count <= 0)
            {
                Debug.Log("Master Update Finish!");
                return;
            }

            var at = files.Peek();
            Debug.Log(at.downloadFileName + " download start");
            // The same download method is passed as UserState again, continuing the chain one file
            // at a time.
            client.DownloadFileAsync(new System.Uri(at.downloadFileName), at.saveFileName, new System.Action<AsyncCompletedEventArgs>(download));
        }

#region api

        // リクエスト通信終了時に呼ばれる
        static void Complete()
        {
            // Also the retry entry after a download error: it counts up again, restarts the head
            // file and starts a new wait coroutine.
            ProgressManager.IncDownloadCount();

            Debug.Log("Request MasterUpdate Finish!");

            // Skipped when nothing was queued, and the coroutine below then finishes at once.
            if (0 < files.Count)
            {
                download(null);
            }

            // Runs on the MasterData singleton, since these static methods have no MonoBehaviour
            // of their own to run a coroutine.
            SingletonMonoBehaviour<MasterData>.Instance.StartCoroutine(SingletonMonoBehaviour<MasterData>.Instance.RequestCoroutine());
        }


        // リクエストの完了を待つかつ大量データを事前に作成する
        IEnumerator RequestCoroutine()
        {
            while (0 < files.Count && error == null)
            {
                // Progress is finished files over the total, e.g. 10 files with 4 left reports
                // 0.6; the loop only runs while files is non-empty, so downloadCount is non-zero
                // here.
                ProgressManager.UpdateDownloadingProgress((float)(downloadCount - files.Count) / downloadCount);
                yield return 0;
            }
            // Balances the increment made in Complete, on both success and failure.
            ProgressManager.DecDownloadCount();

            if (error != null)
            {
                Debug.LogException(error);

                // ダウンロードエラー
                SystemDialog.OpenDialogOneButton(TextManager.GetExternalConstText("MASTER_DOWNLOADING_ERROR_TITLE", "更新失敗"),
                                                 TextManager.GetExternalConstText("MASTER_DOWNLOADING_ERROR_MESSAGE", "更新に失敗しました。電波の良いところでもう一度お試しください。"),
                                                 ()=>{

                        // Closing the dialog clears error and calls Complete again, which resumes
                        // from the file that failed.
                        SystemDialog.CloseDialog(()=>{
                                error = null;
                                Complete();
                            });
                    }
                );
            }
            else
            {
                Debug.Log("dowload finish!");

                // 正常に終了した場合
                Data.Save<int>(Data.Key.MASTER_VERSION, msversion);
            
				// The version is saved before the tables load, and InitializeMasterData writes -1
				// over it if loading fails.
				InitializeMasterData();
            }
            yield break;
        }
#endregion api

        public static void InitializeMasterData(Action initializeComplete = null)
        {
            // A null argument keeps the callback already stored by RequestMasterUpdate, so a
            // direct call can supply its own and an update-driven call reuses the existing one.
            if (initializeComplete != null) {
                onCompleteUpdate = initializeComplete;
            }

			bool success = true;

            // Uses &= rather than && so every table is still attempted after a failure; success
            // ends false if any CreateInstance returns false.
            success &= MsgPackData<MasterDataCard, MCard>.CreateInstance(EMasterIndex.CARD);
            success &= MsgPackData<MasterDataCharacter, MCharacter>.CreateInstance(EMasterIndex.CHARACTER);
            success &= MsgPackData<MasterDataSentai, MSentai>.CreateInstance(EMasterIndex.SENTAI);
            success &= MsgPackData<MasterDataSkill, MSkill>.CreateInstance(EMasterIndex.SKILL);
            success &= MsgPackData<MasterDataSkillCondition, MSkillCondition>.CreateInstance(EMasterIndex.SKILL_CONDITION);
            success &= MsgPackData<MasterDataSkillEffect, MSkillEffect>.CreateInstance(EMasterIndex.SKILL_EFFECT);
            success &= MsgPackData<MasterDataWeaponMotion, MWeaponMotion>.CreateInstance(EMasterIndex.WEAPON_MOTION);
            success &= MsgPackData<MasterDataSerif, MSerif>.CreateInstance (EMasterIndex.SERIF);
            success &= MsgPackData<MasterDataChain, MChain>.CreateInstance (EMasterIndex.CHAIN);
            success &= MsgPackData<MasterDataLegendia, MLegendia>.CreateInstance(EMasterIndex.LEGENDIA);
            success &= MsgPackData<MasterDataLegendiaCondition, MLegendiaCondition>.CreateInstance(EMasterIndex.LEGENDIA_CONDITION);
            success &= MsgPackData<MasterDataLegendiaEffect, MLegendiaEffect>.CreateInstance(EMasterIndex.LEGENDIA_EFFECT);
            success &= MsgPackData<MasterDataLegendiaHvEffect, MLegendiaHvEffect>.CreateInstance (EMasterIndex.LEGENDIA_HV_EFFECT);
            success &= MsgPackData<MasterDataLegendiaTarget, MLegendiaTarget>.CreateInstance(EMasterIndex.LEGENDIA_TARGET);
            success &= MsgPackData<MasterDataClass, MClass>.CreateInstance(EMasterIndex.CLASS);
            success &= MsgPackData<MasterDataPassive, MPassive>.CreateInstance(EMasterIndex.PASSIVE);
            success &= MsgPackData<MasterDataPassiveCondition, MPassiveCondition>.CreateInstance(EMasterIndex.PASSIVE_CONDITION);
            success &= MsgPackData<MasterDataPassiveEffect, MPassiveEffect>.CreateInstance(EMasterIndex.PASSIVE_EFFECT);
            success &= MsgPackData<MasterDataStage, MStage>.CreateInstance(EMasterIndex.STAGE);
            success &= MsgPackData<MasterDataChapter, MChapter>.CreateInstance(EMasterIndex.CHAPTER);
            success &= MsgPackData<MasterDataDeck, MDeck>.CreateInstance(EMasterIndex.DECK);
            success &= MsgPackData<MasterDataItem, MItem>.CreateInstance (EMasterIndex.ITEM);
            success &= MsgPackData<MasterDataItemEffect, MItemEffect>.CreateInstance (EMasterIndex.ITEM_EFFECT);
            success &= MsgPackData<MasterDataSkillLevel, MSkillLevel>.CreateInstance(EMasterIndex.SKILL_LEVEL);
            success &= MsgPackData<MasterDataMission, MMission>.CreateInstance(EMasterIndex.MISSION);
            success &= MsgPackData<MasterDataCardLevelUp, MCardLevelUp>.CreateInstance(EMasterIndex.CARD_LEVEL_UP);
            success &= MsgPackData<MasterDataExternalConst, MExternalConst>.CreateInstance(EMasterIndex.EXTERNAL_CONST);
            success &= MsgPackData<MasterDataCpkFile, MCpkFile>.CreateInstance(EMasterIndex.CPK_FILE);
            success &= MsgPackData<MasterDataBilling, MBilling>.CreateInstance(EMasterIndex.BILLING);

            success &= MsgPackData<MasterDataVGadget, MVGadget>.CreateInstance(EMasterIndex.V_GADGET);
            success &= MsgPackData<MasterDataVGadgetEffect, MVGadgetEffect>.CreateInstance(EMasterIndex.V_GADGET_EFFECT);

            success &= MsgPackData<MasterDataDeckLevelUp, MDeckLevelUp>.CreateInstance(EMasterIndex.DECK_LEVEL_UP);
            success &= MsgPackData<MasterDataLegendiaLevelUp, MLegendiaLevelUp>.CreateInstance(EMasterIndex.LEGENDIA_LEVEL_UP);

            success &= MsgPackData<MasterDataSpecialEffect, MSpecialEffect>.CreateInstance(EMasterIndex.SPECIAL_EFFECT);
            success &= MsgPackData<MasterDataHeroPowerMsg, MHeroPowerMsg>.CreateInstance(EMasterIndex.HERO_POWER_MSG);
            success &= MsgPackData<MasterDataSsUseCondition, MSsUseCondition>.CreateInstance(EMasterIndex.SS_USE_CONDITION);


            // Lowers the download counter on every call, success or failure, before the retry
            // below raises it again.
            ProgressManager.DecDownloadCount();



			if (!success)
		    {
				// Stores version -1 and a Restart(0) state, then requests the whole update again
				// with the same callback.
				Data.Save<int>(Data.Key.MASTER_VERSION, -1);
				Data.Save<Restart>(Data.Key.RESTART_STATE, new Restart(0));

				RequestMasterUpdate (onCompleteUpdate);
				return;
			}
                
            if (onCompleteUpdate != null)
            {
                onCompleteUpdate();
            }
            // Cleared after firing so a later call without a callback does not run it again.
            onCompleteUpdate = null;
        }

        // マスターをresourcesから持ってくる
        public static void MasterDataFromeResources(string fileName) {
            // Copies the bundled zip and md5 assets for fileName into the same temp zip/ and md5/
            // paths that downloads write to; each asset must exist, since a missing one gives null
            // here.
            TextAsset zip = Resources.Load("zip/" + fileName) as TextAsset;
            DirectoryUtility.SafeCreateDirectory(Data.TempSavePath + "zip/");

			// FileMode.Create truncates an existing file, so the bundled copy replaces any earlier
			// download of that name.
			using (FileStream fileStream = new System.IO.FileStream(Data.TempSavePath + "zip/" + fileName, FileMode.Create, FileAccess.Write)) 
			{
				using (var writer = new BinaryWriter (fileStream)) 
				{
					writer.Write (zip.bytes);
				}
			}

            zip = Resources.Load("md5/" + fileName) as TextAsset;
            DirectoryUtility.SafeCreateDirectory(Data.TempSavePath + "md5/");
            // The md5 text is written with append false, overwriting any earlier file.
            StreamWriter sw = new System.IO.StreamWriter(Data.TempSavePath + "md5/" + fileName, false);
            sw.Write(zip.text);
            sw.Close();
        }
        #endregion
    }
}
