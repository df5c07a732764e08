// Stands in for UnityEngine.WebCamTexture and WebCamDevice: one stand-in camera giving a blank frame.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>Reports 16x16 until Play, then the requested size, as a device camera does once started.</summary>
    public class WebCamTexture : Texture
    {
        private readonly int requestedWidth;
        private readonly int requestedHeight;
        private bool playing;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
        }

        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera 0" } };

        public override int width
        {
            get => playing ? requestedWidth : 16;
            set { }
        }

        public override int height
        {
            get => playing ? requestedHeight : 16;
            set { }
        }

        public int videoRotationAngle => 0;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
