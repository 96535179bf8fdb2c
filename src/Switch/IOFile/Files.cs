/*
 * Static wrappers over System.IO that resolve every name against Application.dataPath as
 * dataPath/directory/file, with both parts trimmed. The directory helpers pass an empty file name,
 * so their paths end in a slash, and the file helpers default the directory to empty. The int,
 * float and bool writes convert their value with ToString and go through the string overload.
 */
using System.IO;
using UnityEngine;

namespace Switch.IOFile
{
    //Functions with strings, ex: Directory.Exists("C://test1"),
    //File.Exists("C:html/index.html");
    public class Files
    {
        public static bool Directory_Exists(string directoryName)
        {
            return Directory.Exists(GetPathFile(directoryName, ""));
        }

        public static void Directory_Create(string directoryName)
        {
            Directory.CreateDirectory(GetPathFile(directoryName, ""));
        }

        public static void Directory_Delete(string directoryName)
        {
            Directory.Delete(GetPathFile(directoryName, ""));
        }

        public static bool File_Exists(string fileName, string directoryName = "")
        {
            return File.Exists(GetPathFile(directoryName, fileName));
        }

        public static void File_Create(string fileName, string directoryName = "")
        {
            // File.Create returns an open stream; disposing it at once leaves an empty file that
            // is not held open.
            File.Create(Files.GetPathFile(directoryName, fileName)).Dispose();
        }

        public static void File_Delete(string fileName, string directoryName = "")
        {
            File.Delete(GetPathFile(directoryName, fileName));
        }

        public static void File_Open(string fileName, string directoryName = "", FileAccess fileAccess = FileAccess.Read )
        {
            // Opens the file and closes it at once, so its only effect is to throw when the file
            // is missing or the requested access is refused.
            File.Open(GetPathFile(directoryName, fileName), FileMode.Open, fileAccess).Dispose();
        }

        public static string File_Read(string fileName, string directoryName = "")
        {
            return File.ReadAllText(GetPathFile(directoryName, fileName));
        }

        public static void File_Write(string fileName, int content, string directoryName = "")
        {
            Files.File_Write(fileName, content.ToString(), directoryName);
        }
        public static void File_Write(string fileName, float content, string directoryName = "")
        {
            // float.ToString uses the current culture, so the decimal separator can differ between
            // machines.
            Files.File_Write(fileName, content.ToString(), directoryName);
        }
        public static void File_Write(string fileName, bool content, string directoryName = "")
        {
            // A bool is written as "True" or "False".
            Files.File_Write(fileName, content.ToString(), directoryName);
        }
        public static void File_Write(string fileName, string content, string directoryName = "")
        {
            // Replaces any existing content, and the target directory must already exist.
            File.WriteAllText(GetPathFile(directoryName, fileName), content);
        }


        //Paths
        public static string GetPathFile(string directoryName, string fileName)
        {
            // Directory "Saves" with file " a.txt" gives dataPath/Saves/a.txt, while an empty
            // directory gives dataPath//a.txt.
            return string.Format("{0}/{1}/{2}", Application.dataPath, directoryName.Trim(), fileName.Trim() );
        }

    }
}
