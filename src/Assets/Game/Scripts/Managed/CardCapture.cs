/*
 * Renders a card model through the main camera into a PNG named after the card's strCid.
 * CreateAndCapture sets one card on the model and starts the capture coroutine.
 * MultipleCreateAndCapture walks a list, starting each capture only after the previous one clears
 * isCapture. Both entry points ignore calls while either flag is set, so only one capture job runs
 * at a time.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Sentai;

public class CardCapture : MonoBehaviour
{
	#region//Member Variables 

	[SerializeField]private Sentai.CardModel cardModel;

	[HideInInspector]public FilePathType pathType = FilePathType.DataPath;

	bool isCapture = false;

	bool isMultipleCapture = false;

	[HideInInspector]public bool editorUndoFlag;

	int count;

	[HideInInspector]public int width = 1536;
	[HideInInspector]public int height = 2048;

	[HideInInspector]public string filePath = string.Empty;

	#endregion //Member Variables

	#region //Class Monobehaviour Functions

	/// <summary>
	/// Start
	/// </summary>
	void Start(){ }

	/// <summary>
	/// Update
	/// </summary>
	void Update(){}

	#endregion //Class Monobehaviour Functions

	#region //カードのキャプチャ

	/// <summary>
	/// 指定したカードのキャプチャ作成
	/// </summary>
	/// <param name="card">Card data.</param>
	public void CreateAndCapture( Sentai.MCard card )
	{
		//コルーチンを使っているので2重登録は駄目
		if( !isCapture && !isMultipleCapture )
		{
			cardModel.SetCard(card, true);
			StartCoroutine( capture( card.strCid ) );
		}
	}

	/// <summary>
	/// Capture コルーチン
	/// キャンバスに対象のテクスチャを書き、カメラキャプチャー
	/// </summary>
	/// <param name="name">イメージ名</param>
	private IEnumerator capture( string name )
	{
		// This is set before the first yield, so it is already true when StartCoroutine returns;
		// the batch loop relies on this to block before it sets the next card.
		isCapture = true;
		yield return new WaitForSeconds(0.5f); //画像を描画できるまで待ち
		yield return new WaitForEndOfFrame();

		//データパス
		string tempFilePath = string.Empty;
		//選択肢のパスタイプによって初期パスを変える
		if( pathType == FilePathType.DataPath )
		{
			tempFilePath = Application.dataPath;
		}
		else if( pathType == FilePathType.StreamingAssetsPath )
		{
			tempFilePath = Application.streamingAssetsPath;
		}
		else if( pathType == FilePathType.PersistentDataPath )
		{
			tempFilePath = Application.persistentDataPath;
		}
		else if( pathType == FilePathType.TemporaryCachePath )
		{
			tempFilePath = Application.temporaryCachePath;
		}
		else
		{
			// Any path type without its own branch falls back to the filePath field.
			tempFilePath = filePath;
		}
		tempFilePath += "/Capture/";
		Sentai.DirectoryUtility.SafeCreateDirectory(tempFilePath);
		// For example, DataPath with strCid X gives Application.dataPath + "/Capture/X.png";
		// WriteAllBytes overwrites an existing file of that name, so duplicate ids keep only the
		// last image.
		tempFilePath = tempFilePath + name + ".png";

		//サイズ
		var rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
		var tex = new Texture2D(width, height, TextureFormat.RGBA32, false, false);
		// The camera renders once into the off-screen target, and the pixels are read back through
		// the active render texture. Both are reset to null afterwards so later frames draw to the
		// screen again.
		Camera.main.targetTexture = rt;
		Camera.main.Render();
		RenderTexture.active = rt;
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		File.WriteAllBytes(tempFilePath, tex.EncodeToPNG());
		rt.Release();
		Destroy(rt);
		Destroy(tex);

		yield return new WaitForEndOfFrame();
		isCapture = false;
	}

	#endregion //カードのキャプチャ

	#region //複数のカードのキャプチャ

	/// <summary>
	/// 指定したカードのキャプチャ複数作成
	/// </summary>
	public void MultipleCreateAndCapture( List<Sentai.MCard> cards )
	{
		if( !isCapture && !isMultipleCapture )
		{
			count = 0;
			StartCoroutine( multipleCreateAndCapture( cards ) );
		}
	}

	/// <summary>
	/// 複数キャプチャコルーチン
	/// </summary>
	private IEnumerator multipleCreateAndCapture( List<Sentai.MCard> cards )
	{				
		isMultipleCapture = true;
		while ( count < cards.Count )
		{		
			//キャプチャ中はブロック
			while ( isCapture )
			{
				yield return null;
			}
			cardModel.SetCard(cards[count], true); //モデルをセット
			StartCoroutine( capture( cards[count].strCid ) );

			count++;
		}

		// This is reached as soon as the last capture starts, not when it finishes; isCapture
		// still blocks new requests until that file is written.
		Debug.Log ("<color=red>全カードキャプチャ 終了</color>");		
		isMultipleCapture = false;
	}

	#endregion //複数のカードのキャプチャ
}
