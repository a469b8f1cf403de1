/*
 * Message keys shared by sender and receiver; each constant's value equals its own name.
 */
namespace BrabeRen.Messages
{
    public class NotificationMessages
    {
        public const string WaitAnimationFinished = "WaitAnimationFinished";
        public const string KeyDownNotification = "KeyDownNotification";
    }
}
