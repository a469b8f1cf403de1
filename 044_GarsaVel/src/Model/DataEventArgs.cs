/*
 * Carries one message between layers: its channel, text, destination, port and extra data.
 */
namespace GarsaVel.Model
{
    public class DataEventArgs
    {
        public TransceiverType dataType;

        public string message;

        public string dest;
        public int port;

        public object param;
    }
}
