/*
 * Stores small game values as files under Unity's persistent data path, each named by its Key's
 * label, and reads master-data files from a "zip/" subfolder of the same path. Save packs a value
 * with MessagePack (BoxingPacker for non-null primitive types, ObjectPacker for everything else),
 * encrypts the bytes with EncryptUtility and overwrites the file. Load reverses that chain, while
 * MasterLoad unzips with a password and skips decryption. Every load swallows errors and returns
 * the caller's default. CheckMD5 compares a master file's hash with an expected value kept in a
 * matching "md5/" file.
 */
using UnityEngine;

using MsgPack;

namespace Sentai
{
    public class Data
    {
        /// <summary>
        /// Each label is the file name used by Save, Load and DeleteAll, so renaming a label
        /// orphans any file already saved under the old name.
        /// </summary>
        public enum Key
        {
            [LabelAttribute("uid")]
            UID = 0,
            [LabelAttribute("uuid")]
            UUID,
            [LabelAttribute("masterversion")]
            MASTER_VERSION,
            [LabelAttribute("resourceversion")]
            RESOURCE_VERSION,
            [LabelAttribute("restartstate")]
            RESTART_STATE,
            // ?..フレンドID.
            [LabelAttribute("friendId")]
            FRIENDID,
            // ?..リクエストカウント.
            [LabelAttribute("requestcount")]
            REQUEST_COUNT,
            // ?..サーバーURLのインデックス.
            [LabelAttribute("serverurlindex")]
            SERVERURL_INDEX,

            [LabelAttribute("deckauto")]
            DECK_AUTO,
            [LabelAttribute("deckautospeed")]
            DECK_AUTO_SPEED,
            [LabelAttribute("sadfge")]
            DECK_NO,
            [LabelAttribute("TEST")]
            TEST,
            [LabelAttribute("TEST2")]
            TEST2,
			[LabelAttribute("MasterCard.mp")]
			CARD,
            [LabelAttribute("userLog")]
            USER_LOG,
			[LabelAttribute("Legendia")]
			Legendia
        }

        private Data() {}

        /// <summary>
        /// Both paths hold the same folder; saved user files and the "zip/" and "md5/" master
        /// subfolders all live under it.
        /// </summary>
        private static readonly string SavePath = Application.persistentDataPath + "/";
        private static readonly string _TempSavePath = Application.persistentDataPath + "/";
        public static string TempSavePath { get { return _TempSavePath; } }

        private static readonly ObjectPacker OPacker = new ObjectPacker();
        private static readonly BoxingPacker BPacker = new BoxingPacker();

        /// <summary>
        /// Builds the password that Load passes to ZipUtility.Unzip when isZip is set; it is
        /// rebuilt on every call.
        /// </summary>
        private static string zipPassword()
        {
            return aa.Decrypt.DecryptLiteral(new byte[] { 0x00 /* ENCRYPTED_ZIP_PASSWORD_PLACEHOLDER */ }, false);
        }

        public static Data Instance
        {
            get { return Singleton<Data>.Instance; }
        }

        public static void Save<Type>( Key key, Type obj )
        {
            string fileName = LabelAttribute.GetLabel(key);
            Save<Type>( fileName, obj );
        }

        private static void Save<Type>( string fileName, Type obj )
        {
            byte[] bs = null;

            // The packer choice must match LoadMessagePack: int, float or bool go through
            // BoxingPacker, while strings, classes and any null value go through ObjectPacker.
            if ( obj != null && typeof(Type).IsPrimitive )
            {
                bs = BPacker.Pack( obj );
            }
            else
            {
                bs = OPacker.Pack( obj );
            }

            var enc = EncryptUtility.Encrypt( bs );

            // FileMode.Create truncates an existing file, so each save fully replaces the previous
            // one for that key.
            using ( var fs = new System.IO.FileStream( SavePath + fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write ) )
            {
                using ( var w = new System.IO.BinaryWriter( fs ) )
                {
                    w.Write( enc );
                }
            }
        }

        public static Type Load<Type>( Key key, Type defaultValue )
        {
            string path = SavePath + LabelAttribute.GetLabel(key);
            // User files are always decrypted and never unzipped.
            return Load<Type>( path, defaultValue, true, false );
        }

        public static Type MasterLoad<Type>( EMasterIndex key, Type defaultValue )
        {
            string path = TempSavePath + "zip/" + LabelAttribute.GetLabel(key);
            // Master files are unzipped and not decrypted, the reverse of the user-file settings.
            return Load<Type>( path, defaultValue, false, true );
        }
		
        private static Type Load<Type>( string fileName, Type defaultValue, bool isEncrypt = true, bool isZip = false )
        {
            // Any exception (bad zip, failed decryption, unpack or cast error) falls through to
            // the catch and yields defaultValue, as does a missing file.
            try
            {
                if ( System.IO.File.Exists( fileName ) == false ) return defaultValue;

                byte[] bs = System.IO.File.ReadAllBytes( fileName );

                // Unzipping runs before decryption, so a file with both flags set must have been
                // encrypted first and zipped second.
                if ( isZip )
                {
                    bs = ZipUtility.Unzip( bs, zipPassword() );
                }

                if ( isEncrypt )
                {
                    bs = EncryptUtility.Decrypt( bs );
                }

                return LoadMessagePack<Type>( bs );
            }
            catch
            {
                return defaultValue;
            }
        }

        public static void DeleteAll()
        {
            // "UID" "UUID" サーバーURLのインデックス 以外を全て削除する.
            foreach ( Key key in System.Enum.GetValues(typeof(Key)) )
            {
                // Every other key's file is deleted, including CARD and Legendia; File.Delete does
                // not throw when the file is absent.
                if ( key == Key.UID )		continue ;
                if ( key == Key.UUID )		continue ;
                if ( key == Key.SERVERURL_INDEX )		continue ;

                var path = SavePath + LabelAttribute.GetLabel(key);
                System.IO.File.Delete( path );
            }
        }

        public static bool CheckMD5( EMasterIndex key )
        {
            string filepath = TempSavePath + "zip/" + LabelAttribute.GetLabel(key);
            string checkpath = TempSavePath + "md5/" + LabelAttribute.GetLabel(key);

            if ( System.IO.File.Exists(filepath) == false || System.IO.File.Exists(checkpath) == false)
            {
                return false;
            }

            byte[] by = System.IO.File.ReadAllBytes( filepath );

            //Byte配列からハッシュ値を求める
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] bs = md5.ComputeHash(by);
			md5.Clear();

			// The hash becomes lowercase hex without dashes, e.g. bytes AB 01 give "AB-01", then
			// "ab01".
			string filemd5 = System.BitConverter.ToString(bs).ToLower().Replace("-", string.Empty);

            string checkmd5 = string.Empty;
            using (System.IO.StreamReader sr = new System.IO.StreamReader(checkpath, System.Text.Encoding.GetEncoding("UTF-8")))
            {
                checkmd5 = sr.ReadToEnd();   // ファイル末尾まで読み込む
            }

            // The comparison is exact, so the .md5 file must hold only the 32 hex characters; a
            // trailing newline or uppercase letters make the check return false.
            return ( filemd5 == checkmd5 );
        }

        public static Type LoadMessagePack<Type>( byte[] data )
        {
            Type result = default(Type);

            // If the object unpacked for a primitive Type is not boxed as exactly that type, the
            // unboxing cast throws; Load turns that into its default value.
            if ( typeof(Type).IsPrimitive )
            {
                result = (Type)BPacker.Unpack( data );
            }
            else
            {
                result = OPacker.Unpack<Type>( data );
            }

            return result;
        }
    }
}
