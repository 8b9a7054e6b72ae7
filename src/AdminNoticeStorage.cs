/*
 * Serializable container for one long-to-long dictionary, created empty for every instance.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdminNoticeStorage
{
    public Dictionary<long, long> noticeDic = new Dictionary<long, long>();
}
