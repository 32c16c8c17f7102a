/*
 * Reads and writes whole text files at "Assets/" + directory + name, with no separator added, so
 * inAssetDir should end with a slash.
 */
using UnityEngine;
using System.IO;

public class NoFile : MonoBehaviour
{
    public static string LoadTextFile(string inAssetDir, string inName)
    {
        if (File.Exists("Assets/" + inAssetDir + inName))
        {
            StreamReader theReader = File.OpenText("Assets/" + inAssetDir + inName);
            string theText = theReader.ReadToEnd();
            theReader.Close();
            return theText;
        }
        else
        {
            // A missing file yields an empty string, so callers cannot tell it apart from an empty
            // file.
            return string.Empty;
        }
    }
    public static void SaveTextFile(string inAssetDir, string inName, string inText, bool inIsOverwrite)
    {
        // An existing file is left untouched unless inIsOverwrite is true; otherwise CreateText
        // creates the file or truncates it.
        if (File.Exists("Assets/" + inAssetDir + inName) && !inIsOverwrite)
        {
            return;
        }
        else
        {
            StreamWriter theWriter = File.CreateText("Assets/" + inAssetDir + inName);
            theWriter.Write(inText);
            theWriter.Close();
        }
    }
}
