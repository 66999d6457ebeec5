// Stand-in for the device (Xamarin.Essentials): browser, launcher, dialer, e-mail and share
// print what they would open, and the pickers give the file named by a setting:
// ESSENTIALS_PICK_PHOTO for MediaPicker, ESSENTIALS_PICK_FILE for FilePicker; unset means cancelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[device] browser " + uri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[device] launch " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.WriteLine("[device] dial " + number);
    }

    public class EmailMessage
    {
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("[device] e-mail " + string.Join(";", message.To));
            return Task.CompletedTask;
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class ShareFile : FileResult
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine("[device] share " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    static class Picked
    {
        /// <summary>
        /// The path in the setting is used as given, with no check that the file exists, so a
        /// missing file fails only when OpenReadAsync is called.
        /// </summary>
        public static Task<FileResult> From(string setting)
        {
            var path = Environment.GetEnvironmentVariable(setting);
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => Picked.From("ESSENTIALS_PICK_PHOTO");
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync() => Picked.From("ESSENTIALS_PICK_FILE");
    }
}
