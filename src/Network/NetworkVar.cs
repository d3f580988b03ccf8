// A value shared through a room variable of the same name: Receive reads it, Send publishes it.
namespace Network
{
    public abstract class NetworkVar
    {
        public string name;

        public NetworkVar(string name)
        {
            this.name = name;
        }

        public abstract void Receive();

        public abstract void Send();
    }
}
