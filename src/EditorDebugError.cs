/*
 * Builds error text in one shared static StringBuilder. Each public method appends an "ERROR
 * <type>: ..." message and then calls Debug. Debug sends the text to UserAnalytics only when the
 * flag is true, and in every case it empties the builder. When the flag is false the message is
 * dropped and never logged.
 */
using System.Text;
using UnityEngine;

public static class EditorDebugError
{
    static StringBuilder builder;
    static EditorDebugError()
    {
        builder = new StringBuilder();
    }

    public static void _NullComponent(System.Type type, System.Type component, bool send_analytics)
    {
        builder.Append("ERROR ").Append(type).Append(": Component ").Append(component).Append(" is null");
        Debug(send_analytics);
    }

    public static void _Dublicate(System.Type type, GameObject first_object, GameObject duble_object, bool send_analytics = false)
    {
        // A missing GameObject contributes an empty name instead of throwing, so the message is
        // still built.
        builder.Append("ERROR ").Append(type).Append(": Dublicate on ").Append(duble_object ? duble_object.name : string.Empty).Append(". First on ").Append(first_object ? first_object.name : string.Empty);
        Debug(send_analytics);
    }

    static void Debug(bool forAnalytic)
    {
        if(forAnalytic == true)
        UserAnalytics.SendEvent(builder.ToString());
        // Clearing is required because the builder is shared, and without it the next message
        // would be appended after this one.
        builder.Remove(0, builder.Length);
    }

    public static void _NullObject(System.Type type, string nullObject, bool send_analytics)
    {
        builder.Append("ERROR ").Append(type).Append(": Object ").Append(nullObject).Append(" is null");
        Debug(send_analytics);
    }

    public static void ErrorMore(System.Type type, string message, bool send_analytics = false)
    {
        builder.Append("ERROR ").Append(type).Append(": ").Append(message);
        Debug(send_analytics);
    }
}
