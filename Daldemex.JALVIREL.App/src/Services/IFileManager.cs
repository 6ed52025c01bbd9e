/*
 * Declares an async download to a named target that reports success as a bool, and an async file
 * open.
 */
namespace Daldemex.JALVIREL.App.Services;

public interface IFileManager
{
    Task<bool> DownloadFileFromUrl(string sourceFile, string targetFileName);
    Task OpenFile(string sourceUrl, string filePath);
}
