/*
 * Reads and writes the system clipboard through GUIUtility's non-public static systemCopyBuffer
 * property, which is found by reflection and kept in a static field. When the lookup fails,
 * reading Text gives an empty string and setting it does nothing.
 */
using System;
using System.Reflection;
using UnityEngine;

public class Clipboard
{
    public Clipboard()
    {
    }

    private static PropertyInfo m_copy_buffer_property = null;

    private static PropertyInfo GetCopyBufferProperty()
    {
        if (m_copy_buffer_property == null)
        {
            // cache reflection info on first use
            Type gui_util_type = typeof(GUIUtility);
            m_copy_buffer_property = gui_util_type.GetProperty("systemCopyBuffer",
                                                               BindingFlags.Static | BindingFlags.NonPublic);
            // A failed lookup leaves the field null, so every later access searches again and logs
            // the warning again.
            if (m_copy_buffer_property == null)
            {
                Debug.LogWarning("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }

        return m_copy_buffer_property;
    }

    public static string Text
    {
        get
        {
            PropertyInfo copy_buffer_prop = GetCopyBufferProperty();

            if (copy_buffer_prop == null)
            {
                return string.Empty;
            }

            return (string)copy_buffer_prop.GetValue(null, null);
        }

        set
        {
            PropertyInfo copy_buffer_prop = GetCopyBufferProperty();

            if (copy_buffer_prop == null)
            {
                return;
            }

            copy_buffer_prop.SetValue(null, value, null);
        }
    }

    public static string Name
    {
        get
        {
            // don't cache this
            PropertyInfo copy_buffer_prop = GetCopyBufferProperty();

            // Unlike Text, this has no null check, so it needs the reflection lookup to have
            // succeeded.
            return copy_buffer_prop.Name;
        }
    }
}
