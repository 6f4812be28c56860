/*
 * Declares interfaces for sending analytics events with optional parameters, showing short text
 * messages, and clearing all cookies; no implementations are declared here.
 */
namespace Obvevik
{
    public interface IFirebaseAnalytics
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, System.Collections.Generic.IDictionary<string, string> parameters);
    }
    public interface Toast_Message
    {
        void Show(string message);

    }

    public interface IClearCookies
    {
        void ClearAllCookies();
    }
}
