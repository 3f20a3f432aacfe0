// Stand-in for Xam.Plugin.Media (not served here): the phone's photo gallery. Picking a photo
// pushes a page where the user names a picture file; leaving it with back picks nothing.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        /// <summary>
        /// Always true here, whereas the plugin answers by whether the device can pick photos.
        /// </summary>
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            var picked = new TaskCompletionSource<MediaFile>();
            var name = new Entry { Placeholder = "Archivo de la imagen" };
            var gallery = new ContentPage { Title = "Galería", Content = name };
            name.Completed += async (sender, e) =>
            {
                if (File.Exists(name.Text))
                {
                    picked.TrySetResult(new MediaFile(name.Text));
                    await gallery.Navigation.PopAsync();
                }
            };
            gallery.Disappearing += (sender, e) => picked.TrySetResult(null);
            Application.Current.MainPage.Navigation.PushAsync(gallery);
            return picked.Task;
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }
}
