/*
 * Keeps a rolling client log in local storage as newline-separated "place,timestamp" entries,
 * trimmed to at most 501 entries, and sends it to the server through a request queue pack. saveLog
 * reads, appends, trims and writes the whole string on each call; RequestLog captures the current
 * text, and ClientLogUpdate clears storage once the server responds.
 */
namespace Sentai
{
    /// <summary>
    /// ログを取る
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// ログを取る
        /// </summary>
        public static void saveLog(string place)
        {
            //引数がnull、またはからの場合は、登録しない
            if (place == null || place == string.Empty)
            {
                return;
            }

            string log = Data.Load<string>(Data.Key.USER_LOG, string.Empty);
			// Only the first entry goes in without a leading newline, so the newline count stays
			// equal to the entry count minus one.
			if(log == string.Empty)
			{
				log = log + place + "," + System.DateTime.Now;
			}
			else
			{
				log = log + "\n" + place + "," + System.DateTime.Now;
			}

            //'\n'が500こ以上あったら、古いログを消していく
            while (TextUtility.CountChar(log, '\n') > 500)
            {
                // Drops the oldest entry with its trailing newline; e.g. with 501 newlines one
                // pass removes the first entry and leaves 500, which ends the loop.
                int size = log.IndexOf('\n') + 1;
                log = log.Remove(0, size);
            }

            // Written back on every call, so each entry costs a full read, trim and rewrite of the
            // stored log.
            Data.Save<string>(Data.Key.USER_LOG, log);
        }

        /// <summary>
        /// ログをリセットする(取る)
        /// </summary>
        public static void resetLog()
        {
            Data.Save<string>(Data.Key.USER_LOG, string.Empty);
        }


        /// <summary>
        /// ログをリクエスト用に取得したものを返す
        /// </summary>
        public static string getLog()
        {
            return Data.Load<string>(Data.Key.USER_LOG, string.Empty);
        }


        /// <summary>
        /// ログをリクエスト用に登録する
        /// </summary>
        public static void RequestLog(RequestQueuePack pack)
        {
            //RequestQueuePackに内容を追加
            RegistClientLogDto param = new RegistClientLogDto();
            // The log text is captured at the moment the request is queued, not when it is sent.
            param.clientLog = getLog();

            // ClientLogUpdate is registered as the response handler, and it empties the stored log
            // after the upload.
            Api.AddReqeustQueueData<UserForm>(pack, param, ClientLogUpdate);
        }

        /// <summary>
        /// ログの登録完了時に必要な処理をここに書く
        /// </summary>
        /// <param name="userForm">User form.</param>
        public static void ClientLogUpdate(UserForm userForm)
        {
            resetLog();
        }
    }
}
