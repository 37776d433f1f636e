/*
 * Pairs a stage id with a starting state: id 0 gives NONE, and any other id gives RESTART_CONNECT.
 * The constructor never sets RESTART.
 */
namespace Sentai
{
    public class Restart
    {
        public enum State
        {
            NONE,
            RESTART_CONNECT,
            RESTART
        }

        public State state;
        public int stageId;

        public Restart(int stageId)
        {
            switch (stageId)
            {
                case 0:
                    state = State.NONE;
                    break;
                default:
                    state = State.RESTART_CONNECT;
                    break;
            }

            this.stageId = stageId;
        }
    }
}
