/*
 * Keeps the platform's CPK archives in a local cache folder and mounts them through one
 * CriFsBinder per TYPE. LoadAndBindAll is a coroutine: it lists the cached .cpk files, downloads
 * the missing ones with retries and a blocking error dialog, then binds each file to the binder
 * for its type. The static bindeds set and binders array persist across calls, so a repeated call
 * skips files already bound. GetBinder hands out the same binders, GetDownloadSize reports the
 * missing-file count without downloading, and DeleteAll removes the cache folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Events;

namespace Sentai {
public class CriFsManager
{
    public enum TYPE
    {
        CARD_MOVIE,
        BGM,
        SE
    }

    /// <summary>
    /// Keys are the enum name followed by the file name, for example "BGM" + "bgm.cpk" gives
    /// "BGMbgm.cpk".
    /// </summary>
    private static HashSet<string> bindeds = new HashSet<string>();
    /// <summary>
    /// One slot per TYPE value, indexed by (int)type, so this relies on the enum keeping its
    /// default values 0 to 2.
    /// </summary>
    private static CriFsBinder[] binders = new CriFsBinder[System.Enum.GetValues( typeof( TYPE ) ).Length];
    public static IEnumerator LoadAndBindAll( MonoBehaviour behaviour, List<MCpkFile> cpkFiles, bool reportProgress, System.Action complete )
    {
        if( reportProgress ) ProgressManager.IncDownloadCount();
        if( reportProgress ) ProgressManager.UpdateDownloadingProgress( 0.0f );

        string localDir = Data.TempSavePath + "cpk/";

        DirectoryInfo dirInfo = new DirectoryInfo( localDir );
        if( !dirInfo.Exists ) {
            dirInfo.Create();
        }

        // This listing is taken once, before any download, and both passes below check against it.
        var fileInfos = dirInfo.GetFiles( "*.cpk" );

        yield return new WaitForEndOfFrame();

        var myCpkFiles = getCpkFilesForMyPlatform( cpkFiles );

        // ダウンロード量を計算
        int dlSize = 0;
        for( int i = 0; i < myCpkFiles.Count; i++ ) {
            var cpkFile = myCpkFiles[ i ];

            if( !IsExistFile( fileInfos, cpkFile ) ) {
                // This counts files, not bytes. With three files of which one is cached, dlSize is
                // 2 and each finished download adds 0.5 to the reported progress.
                dlSize++;
            }
        } 

        // ダウンロード
        int count = 0;
        for( int i = 0; i < myCpkFiles.Count; i++ ) {
            var cpkFile = myCpkFiles[ i ];

            if( !IsExistFile( fileInfos, cpkFile ) ) {
                bool isDownloading = true;
                int isErrorCount = 0;
                // The loop repeats the install until it succeeds, so the coroutine does not move
                // on while a file is still missing.
                while (isDownloading)
                {
                    string remotePath = Api.ResourceCpkDownloadingURL + Api.kCpkPath + cpkFile.name;
                    string localPath = localDir + cpkFile.name;
                    var cfir = CriFsUtility.Install( remotePath, localPath );
                    cfir.WaitForDone( behaviour );

                    while( !cfir.isDone ) {
                        if( reportProgress ) ProgressManager.UpdateDownloadingProgress( ( count + cfir.progress ) / dlSize );
                        yield return new WaitForEndOfFrame();
                    }
                    if (cfir.error == null)
                    {   
                        count++;
                        if (reportProgress)
                            ProgressManager.UpdateDownloadingProgress(count / (float)dlSize);
                        isDownloading = false;

                    }
                    else
                    {
                        isErrorCount++;
                        // The first two failures each wait 8 seconds and retry. The third raises
                        // the dialog.
                        if (isErrorCount > 2)
                        {

                            SystemDialog.OpenDialogOneButton(
                                   TextManager.GetExternalConstText("CPK_DOWNLOADING_ERROR_TITLE", "ダウンロードエラー"),
                                   TextManager.GetExternalConstText("CPK_DOWNLOADING_ERROR_MESSAGE", "エラーが発生しました。\n通信状態の良い場所でリトライしてください。"),
                                   () => { SystemDialog.CloseDialog(); isErrorCount = 0; }

                            );

                            // The coroutine stays here until the dialog's button callback resets
                            // isErrorCount to 0, so the next attempt gets two more quiet retries.
                            while (isErrorCount != 0)
                                yield return new WaitForEndOfFrame();

                            yield return new WaitForSeconds(1.0f);

                        }
                        else
                        {
                            yield return new WaitForSeconds(8.0f);

                        }
                    }

                }

            }
        } 

        // ロード
        int checkSize = myCpkFiles.Count; 
        count = 0;
        for( int i = 0; i < myCpkFiles.Count; i++ ) {
            var cpkFile = myCpkFiles[ i ];
            TYPE type;
            try {
                // An entry whose type string is not a TYPE name throws here and is skipped without
                // being bound.
                type = (TYPE)System.Enum.Parse( typeof( TYPE ), cpkFile.type );
            }
            catch( System.ArgumentException ) {
                continue;
            }

            if( bindeds.Contains( type + cpkFile.name ) ) continue;

            if( binders[ (int)type ] == null ) {
                binders[ (int)type ] = new CriFsBinder();
            }

            // Files of the same type share one binder.
            var request = CriFsUtility.BindCpk( binders[ (int)type ], localDir + cpkFile.name);
            yield return request.WaitForDone( behaviour );

            count ++;
            if( request.error == null ) {
                bindeds.Add( type + cpkFile.name );
            } else {
                // Deleting a file that fails to bind makes the next run see it as missing and
                // download it again.
                File.Delete( localDir + cpkFile.name );
            }
        }

        if( reportProgress ) ProgressManager.UpdateDownloadingProgress( 1.0f );

        if( reportProgress ) ProgressManager.DecDownloadCount();

        // This runs once both passes are finished, even if some files failed to bind.
        if( complete != null ) complete();
    }

    private static List<MCpkFile> getCpkFilesForMyPlatform( List<MCpkFile> cpkFiles ) {
        string platformSpaceText = "@pc";
        if( Application.platform == RuntimePlatform.Android ) platformSpaceText = "@and";
        else if( Application.platform == RuntimePlatform.IPhonePlayer ) platformSpaceText = "@ios";
        List<MCpkFile> ret = new List<MCpkFile>();
        for( int i = 0; i < cpkFiles.Count; i++ ) {
            var cpkFile = cpkFiles[ i ];
            if( cpkFile.name.IndexOf( "@" ) >= 0 && cpkFile.name.IndexOf( platformSpaceText ) < 0 ) continue;
            ret.Add( cpkFile );
        }
        return ret;
    }

    // ファイルが存在するか
    private static bool IsExistFile( FileInfo[] fileInfos , MCpkFile cpkFile ) {
        for( int i = 0; i < fileInfos.Length; i++ ) {
            var fileInfo = fileInfos[ i ];

            // The match is an exact, case-sensitive name comparison. A file is only checked for
            // existence, not for its size or content.
            if( fileInfo.Name == cpkFile.name) return true;
        }
        return false;
    }

    /// <summary>
    /// The binder is created on first request and stored in the shared array, so LoadAndBindAll
    /// later binds into this same instance.
    /// </summary>
    public static CriFsBinder GetBinder( TYPE type ) {
        if( binders[ (int)type ] == null ) {
            binders[ (int)type ] = new CriFsBinder();
        }
        return binders[ (int)type ];
    }
    
    ///端末に残っているデータとMCpkFileNAMEと比較してダウンロードしなくてはいけないCPKファイルのサイズを返す
    public static int GetDownloadSize( List<MCpkFile> cpkFiles ){
        string localDir = Data.TempSavePath + "cpk/";
        
        DirectoryInfo dirInfo = new DirectoryInfo( localDir );
        if( !dirInfo.Exists ) {
            dirInfo.Create();
        }
        
        var fileInfos = dirInfo.GetFiles( "*.cpk" );
        var myCpkFiles = getCpkFilesForMyPlatform( cpkFiles );
        
        // ダウンロード量を計算
        int dlSize = 0;
        for( int i = 0; i < myCpkFiles.Count; i++ ) {
            var cpkFile = myCpkFiles[ i ];
            
            // This uses the same file-count rule as LoadAndBindAll, so it matches that method's
            // dlSize for the same list.
            if( !IsExistFile( fileInfos, cpkFile ) ) {
                dlSize++;
            }
        } 
        return dlSize;
    }

	///CPK格納ディレクトリごと削除する
	public static void DeleteAll(){
		string localDir = Data.TempSavePath + "cpk/";

		DirectoryInfo dirInfo = new DirectoryInfo( localDir );
		if( dirInfo.Exists ) {
			// The recursive delete removes every file under the cache folder.
			dirInfo.Delete(true);
		}
	}
}
}
