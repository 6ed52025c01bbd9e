/*
 * Opens a document kept under the app data directory at a relative path. The document is
 * downloaded once if absent, then handed to the platform launcher with a title in the user's
 * language. OpenFile relies on DownloadFileFromUrl returning false after deleting any partial
 * file, so a broken download is neither opened now nor taken for a cached copy later.
 */
using System.Globalization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Daldemex.JALVIREL.App.Resources;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using System.Net.Http.Json;

namespace Daldemex.JALVIREL.App.Services
{
    public class FileManager : IFileManager
    {
        private readonly HttpClient _httpClient;
        private readonly IUserService _userService;

        public FileManager(HttpClient httpClient, IUserService userService)
        {
            _httpClient = httpClient;
            _userService = userService;
        }

        public async Task OpenFile(string sourceUrl, string filePath)
        {
            // Matching is by substring and "pl" is checked first. Any code containing "pl" gives
            // Polish and one containing "en" gives English; anything else, including an empty
            // code, falls back to German.
            var lang = _userService.Lang.ToLower().Contains("pl")
                       ? "pl-PL"
                       : _userService.Lang.ToLower().Contains("en") ? "en-US" : "de-DE";

            // Both the thread cultures and the CultureInfo defaults are set, so the OpenFile title
            // format below is read in the chosen language.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            CultureInfo.CurrentCulture = new CultureInfo(lang);
            CultureInfo.CurrentUICulture = new CultureInfo(lang);

            // A file already at this path is reused as it is, without checking whether the source
            // has changed.
            string targetFile = System.IO.Path.Combine(FileSystem.Current.AppDataDirectory, filePath);
            GetContentTypeByExtension(Path.GetExtension(filePath));

            // Check if the file already exists in the target location; a failed download opens nothing
            if (!File.Exists(targetFile) && !await DownloadFileFromUrl(sourceUrl, filePath))
            {
                return;
            }

            // Open the file using the preferred application on the platform
            await Launcher.Default.OpenAsync(new OpenFileRequest(string.Format(Resources.Resources.OpenFile, Path.GetFileName(filePath)), new ReadOnlyFile(targetFile)));
        }

        /// <summary>
        /// Returns true only once the whole body is on disk. A non-success HTTP status, or a
        /// network or IO error, ends in the catch instead.
        /// </summary>
        public async Task<bool> DownloadFileFromUrl(string sourceUrl, string targetFileName)
        {
            // Define the path where the file should be saved
            string targetFile = System.IO.Path.Combine(FileSystem.Current.AppDataDirectory, targetFileName);
            try
            {
                // Download the file
                using var responseStream = await _httpClient.GetStreamAsync(sourceUrl);

                // Ensure the directory exists, handling nested directories
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile)!);

                // The using declaration disposes this stream when the try block ends, before the
                // catch runs, so the delete there is not blocked by an open handle.
                using var fileStream = File.Create(targetFile);
                await responseStream.CopyToAsync(fileStream);
                return true;
            }
            catch (Exception)
            {
                // A download that broke off leaves no partial file to be opened later
                File.Delete(targetFile);
                return false;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so ".PDF" or any unknown extension gets the
        /// default image/jpeg.
        /// </summary>
        private string GetContentTypeByExtension(string extension)
        {
            string contentType;
            switch (extension)
            {
                case ".pdf":
                    contentType = "application/pdf";
                    break;
                case ".jpg":
                case ".jpeg":
                    contentType = "image/jpeg";
                    break;
                case ".png":
                    contentType = "image/png";
                    break;
                default:
                    contentType = "image/jpeg";
                    break;
            }
            return contentType;
        }
    }
}
