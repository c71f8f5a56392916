/*
 * Holds one static, process-wide map from string keys to integers.
 */
using System;
using System.Collections.Generic;

internal class Lookups
{
    /// <summary>
    /// Starts null, since nothing here assigns it.
    /// </summary>
    internal static Dictionary<String, int> NameIndex;
}
