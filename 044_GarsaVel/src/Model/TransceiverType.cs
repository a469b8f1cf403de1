/*
 * Names the transport that a message comes from or should go to.
 */
namespace GarsaVel.Model
{
    public enum TransceiverType
    {
        Com = 0,
        SerialPort = 1,
        Window = 2,
        Key = 3,
        Hid = 4,
        Socket = 5,
        Unkown = 6,
    }
}
