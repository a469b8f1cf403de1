/*
 * Reads and retargets Windows .lnk shortcuts through the WSH COM library.
 * UpdateDirectShortcutInFolder lists a folder's .lnk files and reads each target with
 * GetShortcutLinkPath. It then points every shortcut whose target contains the given text at a new
 * path through UpdateShortcutLinkPath.
 */
using IWshRuntimeLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Update.Utility
{
    public class Shortcut
    {
        public static string GetShortcutLinkPath(string linkPathName)
        {
            var path = string.Empty;
            if (File.Exists(linkPathName))
            {
                WshShell shell = new WshShell();
                // On an existing .lnk, CreateShortcut loads it rather than creating a file;
                // nothing is written until Save.
                path = ((IWshShortcut)shell.CreateShortcut(linkPathName)).TargetPath;
            }

            return path;
        }

        public static void UpdateShortcutLinkPath(string linkPathName, string newLinkPath)
        {
            if (File.Exists(linkPathName))
            {
                WshShell shell = new WshShell();
                var shortcut = (IWshShortcut)shell.CreateShortcut(linkPathName);
                shortcut.TargetPath = newLinkPath;
                shortcut.Save();
            }
        }

        public static List<string> GetDirectoryShortcuts(string path)
        {
            // The extension check is case-sensitive, so a file named "X.LNK" is skipped.
            return Directory.GetFiles(path).Where(f => Path.GetExtension(f) == ".lnk").ToList();
        }

        public static void UpdateDirectShortcutInFolder(string folder, string oldlnkname,string newlnkPath)
        {
            var shortcuts = Directory.GetFiles(folder).Where(f => Path.GetExtension(f) == ".lnk").ToList();

            foreach (var item in shortcuts)
            {
               
                var targetpath = GetShortcutLinkPath(item);
                // Contains is an ordinal substring test: "BrilaTo" also matches a target under
                // "BrilaTo-2.0", and an empty oldlnkname matches every shortcut. A missing
                // shortcut yields an empty target.
                if (targetpath.Contains(oldlnkname))
                {
                    UpdateShortcutLinkPath(item, newlnkPath);
          
                }
            }
        }
    }
}
