/*
 * Base for handlers that process messages of one type T through Handle.
 */
namespace SyvaTro.Api.Devices
{
    public abstract class MessageHandler<T>
    {
        protected internal abstract void Handle(T message);
    }
}
