/*
 * Downloads one movie-texture CPK archive and binds it into a single shared CriFsBinder, which
 * other code fetches through GetMovieTextureBinder. Install stores the completion callback, waits
 * for the download, and then starts BindCpk on the singleton instance. BindCpk drops any earlier
 * binding before binding the saved file. The callback runs both when binding succeeds and when it
 * only logs a warning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

namespace Sentai {
/// <summary>
/// CRI CPKやMOVIEの読み込みを行います。DontDestoryの必要があります
/// </summary>
public class CRILoader : SingletonMonoBehaviour<CRILoader>
{
    static private CriFsBinder binder = new CriFsBinder();
    /// <summary>
    /// Id of the current binding; 0 means nothing is bound, which UnbindCpk relies on.
    /// </summary>
    static private uint bindId = 0;

    private static System.Action Complete = null;
    
    /// <summary>
    /// ダウンロードを行います
    /// </summary>
    static public IEnumerator Install(System.Action complete)
    {
        Complete = complete;

        //CPK
        string fileName = "movietexture.cpk";
        string downloadFileName = Api.InitApiServerUrl + "movietexture/" + fileName;
        string saveFileName = Data.TempSavePath + "movietexture/" + fileName;

        var installRequest = CriFsUtility.Install(null, downloadFileName, saveFileName);
        yield return installRequest.WaitForDone(SingletonMonoBehaviour<CRILoader>.Instance);
        
        SingletonMonoBehaviour<CRILoader>.Instance.StartCoroutine(BindCpk(saveFileName));
    }
    
    /// <summary>
    /// CPKをバインドします。
    /// </summary>
    static private IEnumerator BindCpk(string path)
    {
        // Unbinding first stops a repeated Install from leaving the previous archive bound to the
        // shared binder.
        UnbindCpk();

        var request = CriFsUtility.BindCpk(binder, path);
        yield return request.WaitForDone(SingletonMonoBehaviour<CRILoader>.Instance);

        if (request.error == null)
        {
            bindId = request.bindId;
            Debug.Log("Completed to bind CPK.");
        }
        else
        {
            Debug.LogWarning("Failed to bind CPK.");
        }

        Complete();

    }
    
    /// <summary>
    /// バインドしているCPKをアンバインドします。
    /// </summary>
    static public void UnbindCpk()
    {
        if (bindId > 0)
        {
            CriFsBinder.Unbind(bindId);
            bindId = 0;
        }
    }

    /// <summary>
    /// バインダーを取得します
    /// </summary>
	static public CriFsBinder GetMovieTextureBinder() {
		return binder;
	}

}
}
