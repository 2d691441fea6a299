/*
 * Holds two static, process-wide Hashtables whose untyped entries readers must cast back.
 */
using System.Collections;

internal class LookupTables
{
    internal static Hashtable NameIndex = new Hashtable();
    internal static Hashtable IdIndex = new Hashtable();
}
