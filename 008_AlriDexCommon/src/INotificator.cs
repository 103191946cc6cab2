/*
 * Contract for a receiver that is handed Notification objects.
 */
namespace AlriDex.Common
{
    public interface INotificator
    {
        void Notify(Notification notification);
    }
}
