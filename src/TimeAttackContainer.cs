using System;
using System.Xml.Serialization;

/// <summary>
/// 본 클래스는 파일 로딩과 쓰기를 담당합니다
/// </summary>
public class TimeAttackContainer
{
    // 점수 갱신시 호출됩니다
    public static Action onChangeCount;

    // 게임의 룰인 TimeAttackTables 객체
    public TimeAttackTables tables;

    // 플레이 기록인 TimeAttackRecords 객체
    public TimeAttackRecords records;

    
    private string fileName = string.Empty;

    /// <summary>
    /// Hook run at the end of every Load, after the records are normalised against the tables.
    /// </summary>
    private void LoadPost()
    {
    }

    //초기화
    public void Reset()
    {
        // Resets each record entry in place; the list itself keeps its length.
        for (int i = 0; i < records.list.Count; i++)
        {
            records.list[i].Init();
        }
    }

    /// <summary>
    /// 파일을 로딩합니다
    /// </summary>
    /// <param name="fileName">파일명</param>
    public void Load(string fileName)
    {
        //이전과 같은 파일명이면 다시 읽지 않습니다
        if (this.fileName == fileName)
        {
            // Repeating the current name keeps the records already in memory, including unsaved
            // changes.
            return;
        }
        // The name is stored before loading, so Save later writes to the file that matches it.
        this.fileName = fileName;
        Load();
    }

    private void Load()
    {
        // Nothing is read until a name has been set; tables and records keep their previous
        // values.
        if (fileName == string.Empty)
            return;
        //테이블을 읽는다
        tables = TableRecord.LoadTable<TimeAttackTables>(fileName + "_tables");
        //기록 파일을 읽는다
        string file = UnityEngine.Application.persistentDataPath + "//" + fileName + "_records.xml";
        // The first read uses a different last flag; if it raises an exception, the same file is
        // read again with that flag off.
        records = TableRecord.LoadRecord<TimeAttackRecords>(file, true, true, true);
        if (TableRecord.lastException)
        {
            records = TableRecord.LoadRecord<TimeAttackRecords>(file, true, true, false);
        }

        // Runs after either read, so the records always get matched to the freshly loaded tables.
        Normalize();
        LoadPost();
    }

    /// <summary>
    /// 플레이 데이터를 저장합니다
    /// </summary>
    public void Save()
    {
        // Path and name must match Load exactly, or saved records would not be found on the next
        // start.
        TableRecord.SaveRecord<TimeAttackRecords>(UnityEngine.Application.persistentDataPath + "//" + fileName + "_records.xml" , records, true, true, true);
    }

    private void Normalize()
    {
        records.Normalize(tables);
    }

    /// <summary>
    /// 테스트용 코드입니다
    /// </summary>
    public void dump()
    {
        tables.dump();
        records.dump();
    }
}
