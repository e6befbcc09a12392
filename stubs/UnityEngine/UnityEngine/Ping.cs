// Stand-in for UnityEngine.Ping: there is no network, so a ping is done at once with no answer.
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address)
        {
            ip = address;
        }

        public string ip { get; }
        public bool isDone => true;
        public int time => -1;

        public void DestroyPing()
        {
        }
    }
}
