/*
 * Shapes of the XML record files, serialisable through their public fields and parameterless
 * constructors; each wraps a List of entries. TimeAttackRecords.Normalize matches the record list
 * to the table list, and the dump methods log entries by index.
 */
using System.Collections.Generic;
using UnityEngine;

// The record files: levels and packages as an older version wrote them, and the time-attack records

public class LevelRecords
{
    public List<LevelRecord> list = new List<LevelRecord>();
}

public class LevelRecord
{
    public int best;
    public bool locked;
}

public class PackageRecords
{
    public List<PackageRecord> list = new List<PackageRecord>();
}

public class PackageRecord
{
    public string name;
    public int countClear;
    public int countPerfect;
    public int scoreCurrent;
    public bool clear;
    public bool perfect;
}

[System.Serializable]
public class TimeAttackTables
{
    public List<TimeAttackTable> list = new List<TimeAttackTable>();

    public void dump()
    {
        for (int i = 0; i < list.Count; i++)
            Debug.Log("table " + i + ": time " + list[i].time);
    }
}

[System.Serializable]
public class TimeAttackTable
{
    public int time;    // 제한 시간(초)
}

public class TimeAttackRecords
{
    public List<TimeAttackRecord> list = new List<TimeAttackRecord>();

    // One record per table entry
    public void Normalize(TimeAttackTables tables)
    {
        int count = tables.list.Count;
        // Pads with zero-count records and trims from the end, so entry i stays paired with table
        // entry i: 3 tables and 5 records keep records 0 to 2.
        while (list.Count < count)
            list.Add(new TimeAttackRecord());
        if (list.Count > count)
            list.RemoveRange(count, list.Count - count);
    }

    public void dump()
    {
        for (int i = 0; i < list.Count; i++)
            Debug.Log("record " + i + ": count " + list[i].count);
    }
}

public class TimeAttackRecord
{
    public int count;

    public void Init()
    {
        count = 0;
    }
}
