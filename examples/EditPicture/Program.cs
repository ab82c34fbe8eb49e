namespace EditPicture {
    using System;
    using System.IO;
    using AxMSPaintCaller;
    using MSPaintCaller;

    // Edits each picture file named on the command line in Paint and saves it, through the MsPaintCaller control.
    public static class Program {

        /// <summary>
        /// AxHost needs a single-threaded apartment, and creating the control on any other thread
        /// throws.
        /// </summary>
        [STAThread]
        public static void Main(string[] args) {
            foreach (string arg in args) {
                string path = Path.GetFullPath(arg);
                AxMsPaintCallerCtrl control = new AxMsPaintCallerCtrl();
                // On Windows AxHost creates the OCX and connects this event sink itself when the control is created.
                new MsPaintCallerCtrl().Attach(control, new AxMsPaintCallerCtrlEventMulticaster(control));
                // Both handlers go on before DoEdit, since DoEdit raises PaintUpdated and
                // PaintClosed while Paint closes.
                control.PaintUpdated += (sender, e) => Console.WriteLine(path + ": new picture " + e.newPicture.Width + " x " + e.newPicture.Height + " HIMETRIC");
                control.PaintClosed += (sender, e) => Console.WriteLine(path + ": Paint closed");
                control.SetInitialPictureFilePath(ref path);
                control.DoEdit();
                control.DoSavePicture();
            }
        }
    }
}
