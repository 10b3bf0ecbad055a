// The engine's part for the first scene: the object that holds Director and DataMigration, run until
// their Start has run. Usage: dotnet run --project example -- <persistent data folder>
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : "save";
        bool found = PlayerPrefs.HasKey("DataSet");

        var director = new GameObject("Director");
        director.AddComponent<Director>();
        director.AddComponent<DataMigration>();
        Host.Frame(1f / 60);

        Console.WriteLine("Scene: " + Scene.CurrentScene().name);
        Console.WriteLine("DataSet: " + PlayerPrefs.GetString("DataSet") + (found ? " (found in the saves)" : " (new)"));
        Console.WriteLine("Volume: " + AudioListener.volume);
        foreach (var key in new[] { "DataMigrationVersion", "OriginalPackageMigrationVersion", "DataCoinMigrationVersion", "DataPackagesIapMigrationVersion" })
            Console.WriteLine(key + ": " + PlayerPrefs.GetString(key));
        Host.Quit();
    }
}
