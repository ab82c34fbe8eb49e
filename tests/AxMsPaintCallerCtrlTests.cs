/*
 * Tests drive AxMsPaintCallerCtrl with an MsPaintCallerCtrl attached, and point MSPAINT at a shell
 * script that plays Paint. Each test builds its pictures in a private temporary directory, which
 * Dispose deletes. The tests check the order of events, the picture size reported in HIMETRIC,
 * what gets saved, and that calls throw when no ActiveX control is attached.
 */
namespace AxMSPaintCaller.Tests {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using MSPaintCaller;
    using Xunit;

    public class AxMsPaintCallerCtrlTests : IDisposable {

        /// <summary>
        /// xUnit creates a new instance for each test, so this initializer gives every test its own
        /// fresh directory.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private string path;

        public void Dispose() {
            Directory.Delete(dir, true);
        }

        private string Picture(string name, int width, int height) {
            using (Bitmap bitmap = new Bitmap(width, height)) {
                bitmap.Save(Path.Combine(dir, name));
            }
            return Path.Combine(dir, name);
        }

        // The stand-in OCX attached, editing a 4 x 3 picture in a Paint that copies an 8 x 6 one over it.
        private AxMsPaintCallerCtrl Control() {
            string paint = Path.Combine(dir, "paint");
            // The script copies edited.png over its first argument, the temporary copy that DoEdit
            // passes. The copy's bytes then differ from initial.png, so PaintUpdated fires.
            File.WriteAllText(paint, "#!/bin/sh\ncp '" + Picture("edited.png", 8, 6) + "' \"$1\"\n");
            // The script is started directly without the shell, so it needs the execute bit.
            Process.Start("chmod", "+x " + paint).WaitForExit();
            // This sets a process-wide variable, and DoEdit reads it on every call.
            Environment.SetEnvironmentVariable("MSPAINT", paint);
            path = Picture("initial.png", 4, 3);
            AxMsPaintCallerCtrl control = new AxMsPaintCallerCtrl();
            new MsPaintCallerCtrl().Attach(control, new AxMsPaintCallerCtrlEventMulticaster(control));
            control.SetInitialPictureFilePath(ref path);
            return control;
        }

        [Fact]
        public void DoEditRaisesPaintUpdatedWithTheEditedPictureThenPaintClosed() {
            AxMsPaintCallerCtrl control = Control();
            List<string> raised = new List<string>();
            control.PaintUpdated += (sender, e) => raised.Add(e.newPicture.Width + " x " + e.newPicture.Height);
            control.PaintClosed += (sender, e) => raised.Add("closed");
            control.DoEdit();
            // Integer division truncates: 8 * 2540 / 96 = 211 and 6 * 2540 / 96 = 158, so the
            // expected entries are "211 x 158" and then "closed".
            Assert.Equal(new[] { (8 * 2540 / 96) + " x " + (6 * 2540 / 96), "closed" }, raised);
        }

        [Fact]
        public void DoSavePictureWritesTheEditedPictureToTheInitialFile() {
            AxMsPaintCallerCtrl control = Control();
            control.DoEdit();
            control.DoSavePicture();
            // The saved bytes come from the edited copy, which the script made byte-identical to
            // edited.png.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "edited.png")), File.ReadAllBytes(path));
        }

        [Fact]
        public void APictureThatAPaintUpdatedHandlerSetsIsTheOneSaved() {
            AxMsPaintCallerCtrl control = Control();
            string replacement = Picture("replacement.png", 2, 2);
            // The test expects the picture assigned here to come back through the ref argument, so
            // the 2 x 2 file is the one saved.
            control.PaintUpdated += (sender, e) => e.newPicture = new PictureFile(replacement);
            control.DoEdit();
            control.DoSavePicture();
            Assert.Equal(File.ReadAllBytes(replacement), File.ReadAllBytes(path));
        }

        [Fact]
        public void MethodsThrowOnAControlWithNoActiveXControlBehindIt() {
            AxMsPaintCallerCtrl control = new AxMsPaintCallerCtrl();
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.SetInitialPictureFilePath(ref path));
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.DoEdit());
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.DoSavePicture());
        }
    }
}
