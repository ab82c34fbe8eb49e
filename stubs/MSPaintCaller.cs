// Stand-in for what Windows supplies: the MSPaintCaller OCX (the COM server) and its type library's interfaces, and
// the ActiveX container part of AxHost that Mono lacks: Attach sets the OCX and event sink, as AxHost does on Windows.
// Paint is not rebuilt: DoEdit runs the program that the environment variable MSPAINT names, mspaint when unset.
namespace MSPaintCaller {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using stdole;

    public interface _MsPaintCallerCtrl {
        void SetInitialPictureFilePath(ref string strFilePath);
        void DoEdit();
        void DoSavePicture();
    }

    public interface __MsPaintCallerCtrl {
        void PaintUpdated(ref StdPicture newPicture);
        void PaintClosed();
    }

    public class MsPaintCallerCtrl : _MsPaintCallerCtrl {

        private string filePath;

        private StdPicture picture;

        private __MsPaintCallerCtrl events;

        public void Attach(AxHost host, __MsPaintCallerCtrl events) {
            host.GetType().GetField("ocx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(host, this);
            this.events = events;
        }

        public void SetInitialPictureFilePath(ref string strFilePath) {
            this.filePath = strFilePath;
        }

        public void DoEdit() {
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Path.GetExtension(this.filePath));
            File.Copy(this.filePath, copy);
            ProcessStartInfo paint = new ProcessStartInfo(Environment.GetEnvironmentVariable("MSPAINT") ?? "mspaint", "\"" + copy + "\"");
            paint.UseShellExecute = false;
            Process.Start(paint).WaitForExit();
            if (!File.ReadAllBytes(copy).SequenceEqual(File.ReadAllBytes(this.filePath))) {
                StdPicture newPicture = new PictureFile(copy);
                this.events.PaintUpdated(ref newPicture);
                this.picture = newPicture;
            }
            File.Delete(copy);
            this.events.PaintClosed();
        }

        public void DoSavePicture() {
            if (this.picture != null) {
                File.WriteAllBytes(this.filePath, ((PictureFile)this.picture).Bytes);
            }
        }
    }

    // A picture loaded from an image file, as VB's LoadPicture gives it.
    public class PictureFile : StdPicture {

        internal readonly byte[] Bytes;

        public PictureFile(string path) {
            this.Bytes = File.ReadAllBytes(path);
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(this.Bytes))) {
                this.Width = image.Width * 2540 / 96;
                this.Height = image.Height * 2540 / 96;
            }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public short Type { get { return 1; } }

        public int Handle { get { return 0; } }

        public int hPal { get { return 0; } set { } }

        /// <summary>
        /// Render draws nothing in this stub, unlike a picture from LoadPicture, which paints
        /// itself onto the given device context.
        /// </summary>
        public void Render(int hdc, int x, int y, int cx, int cy, int xSrc, int ySrc, int cxSrc, int cySrc, IntPtr prcWBounds) {
        }
    }
}
