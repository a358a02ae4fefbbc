using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

/// <summary>
/// 最近打开过的 XML 文件
/// </summary>
public sealed class RecentFileList
{
    // 保存最近打开过的文件列表
    private ArrayList recentXmlFileList = null;
    // 列表中始终保持的最大文件个数
    private int maxListSize = 5;

    /// <summary>
    /// 读取最近打开过的 XML 文件列表
    /// </summary>
    public RecentFileList()
    {
        // The list holds at most maxListSize paths, newest first. Every change made by
        // AddRecentFile is written straight back to the profile.
        recentXmlFileList = new ArrayList();

        string[] xmlfiles = DiaryDocumentManager.GetProfile().GetStrings(ChangeKind.RecentFiles);
        int fileCount = 0;
        // 当加载的 XML 文件数量超过 maxListSize 时，后续的文件无视
        foreach (string xmlfile in xmlfiles)
        {
            // Only the first five stored entries are loaded, even if the profile holds more.
            if (fileCount >= maxListSize)
                break;
            recentXmlFileList.Add(xmlfile);
            ++fileCount;
        }
    }

    /// <summary>
    /// 将一个路径加入最近打开过的 XML 文件
    /// </summary>
    /// <param name="path">新的 XML 文件路径</param>
    public void AddRecentFile(string path)
    {
        // 判断列表中是否有此路径，如果有，则删除它
        if (recentXmlFileList.Contains(path))
            recentXmlFileList.Remove(path);
        // Removing and then inserting at 0 moves a reopened file to the top instead of listing it
        // twice. Matching uses string equality, so paths that differ only in case stay as separate
        // entries.
        recentXmlFileList.Insert(0, path);
        // 判断是否超出最大限制，如果是，则删除最后一个文件的记录
        if (recentXmlFileList.Count == maxListSize + 1)
            recentXmlFileList.RemoveAt(maxListSize);
        // 将最新情况保存
        string[] xmlfiles = new string[recentXmlFileList.Count];
        for (int i = 0; i < recentXmlFileList.Count; ++i)
            xmlfiles[i] = (string)recentXmlFileList[i];
        DiaryDocumentManager.GetProfile().SetValue(ChangeKind.RecentFiles, xmlfiles);
    }

    /// <summary>
    /// 获取最近打开过的 XML 文件列表
    /// </summary>
    public ArrayList GetRecentFiles()
    {
        // Returns the internal list itself, not a copy.
        return recentXmlFileList;
    }

    /// <summary>
    /// 获取最近打开过的 XML 文件列表
    /// （仅含文件名，不含路径及扩展名，用于显示菜单项）
    /// </summary>
    public ArrayList GetRecentFileNames()
    {
        ArrayList displayList = new ArrayList();

        foreach (string fulleName in recentXmlFileList)
        {
            // Order matches GetRecentFiles, so a menu index maps back to the full path.
            string fileName = Path.GetFileNameWithoutExtension(fulleName);
            displayList.Add(fileName);
        }

        return displayList;
    }
}
