/*
 * Hosts a COM ActiveX control in a Windows Forms AxHost, so forms can call its three methods and
 * receive its two events as ordinary .NET events. AttachInterfaces stores the control's interface
 * in ocx, and CreateSink then connects a multicaster object to the control's event connection
 * point. When the control fires an event, the multicaster calls the host's internal Raise methods,
 * which run the handlers added through PaintUpdated or PaintClosed. Each wrapper method throws
 * InvalidActiveXStateException while ocx is still null.
 */
namespace AxMSPaintCaller {
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using MSPaintCaller;
    using stdole;
    
    
    [DesignTimeVisibleAttribute(true)]
    [DefaultEvent("PaintUpdated")]
    [ClsidAttribute("{12a08002-9386-41f9-907d-d9d9e3625067}")]
    public class AxMsPaintCallerCtrl : System.Windows.Forms.AxHost {
        
        /// <summary>
        /// Set by AttachInterfaces. It stays null before the control is created, or if the cast
        /// there failed.
        /// </summary>
        private _MsPaintCallerCtrl ocx;

        private AxMsPaintCallerCtrlEventMulticaster eventMulticaster;

        /// <summary>
        /// Holds the connection-point subscription made in CreateSink, so that DetachSink can
        /// disconnect it later.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Delegate chains behind the public events. They are changed by the add and remove
        /// accessors and invoked by the Raise methods.
        /// </summary>
        private __MsPaintCallerCtrl_PaintUpdatedEventHandler handler_OnPaintUpdated;

        private System.EventHandler handler_OnPaintClosed;

        /// <summary>
        /// Passes AxHost the same class id that ClsidAttribute declares.
        /// </summary>
        public AxMsPaintCallerCtrl() : 
                base("12a08002-9386-41f9-907d-d9d9e3625067") {
        }
        
        public event __MsPaintCallerCtrl_PaintUpdatedEventHandler PaintUpdated {
            // Synchronized locks on this instance, so concurrent add and remove calls can't
            // overwrite each other's change to the delegate chain.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.handler_OnPaintUpdated = ((__MsPaintCallerCtrl_PaintUpdatedEventHandler)(System.Delegate.Combine(this.handler_OnPaintUpdated, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.handler_OnPaintUpdated = ((__MsPaintCallerCtrl_PaintUpdatedEventHandler)(System.Delegate.Remove(this.handler_OnPaintUpdated, value)));
            }
        }

        public event System.EventHandler PaintClosed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.handler_OnPaintClosed = ((System.EventHandler)(System.Delegate.Combine(this.handler_OnPaintClosed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.handler_OnPaintClosed = ((System.EventHandler)(System.Delegate.Remove(this.handler_OnPaintClosed, value)));
            }
        }

        /// <summary>
        /// The path goes by reference to the COM method, so the control can change the caller's
        /// string.
        /// </summary>
        public virtual void SetInitialPictureFilePath(ref string strFilePath) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetInitialPictureFilePath", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetInitialPictureFilePath(ref strFilePath);
        }

        public virtual void DoEdit() {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DoEdit", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DoEdit();
        }
        
        public virtual void DoSavePicture() {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DoSavePicture", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DoSavePicture();
        }
        
        protected override void CreateSink() {
            try {
                this.eventMulticaster = new AxMsPaintCallerCtrlEventMulticaster(this);
                // Registers the multicaster as the sink for the __MsPaintCallerCtrl event
                // interface. If this throws, the exception is swallowed and no events reach the
                // handlers.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(__MsPaintCallerCtrl));
            }
            catch (System.Exception ) {
            }
        }
        
        protected override void DetachSink() {
            try {
                // A failed disconnect, including one on a cookie that was never created, is caught
                // and ignored.
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }

        protected override void AttachInterfaces() {
            try {
                // Casts the object returned by GetOcx to the control's interface. On failure ocx
                // stays null.
                this.ocx = ((_MsPaintCallerCtrl)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }

        /// <summary>
        /// When no handler is subscribed, the null check drops the event silently.
        /// </summary>
        internal void RaiseOnPaintUpdated(object sender, __MsPaintCallerCtrl_PaintUpdatedEvent e) {
            if ((this.handler_OnPaintUpdated != null)) {
                this.handler_OnPaintUpdated(sender, e);
            }
        }
        
        internal void RaiseOnPaintClosed(object sender, System.EventArgs e) {
            if ((this.handler_OnPaintClosed != null)) {
                this.handler_OnPaintClosed(sender, e);
            }
        }
    }

    /// <summary>
    /// Keeps the picture in a public mutable field, so handlers can replace it.
    /// </summary>
    public class __MsPaintCallerCtrl_PaintUpdatedEvent {
        
        public stdole.StdPicture newPicture;
        
        public __MsPaintCallerCtrl_PaintUpdatedEvent(stdole.StdPicture newPicture) {
            this.newPicture = newPicture;
        }
    }
    
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsPaintCallerCtrlEventMulticaster : __MsPaintCallerCtrl {
        
        private AxMsPaintCallerCtrl parent;

        public AxMsPaintCallerCtrlEventMulticaster(AxMsPaintCallerCtrl parent) {
            this.parent = parent;
        }

        /// <summary>
        /// Wraps the picture and raises the event with the host as sender. It then copies
        /// e.newPicture back into the ref parameter, so a picture assigned by a handler goes back
        /// to the control.
        /// </summary>
        public virtual void PaintUpdated(ref StdPicture newPicture) {
            __MsPaintCallerCtrl_PaintUpdatedEvent e = new __MsPaintCallerCtrl_PaintUpdatedEvent(newPicture);
            this.parent.RaiseOnPaintUpdated(this.parent, e);
            newPicture = e.newPicture;
        }
        
        /// <summary>
        /// Raises PaintClosed with the host as sender and a new, empty EventArgs.
        /// </summary>
        public virtual void PaintClosed() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnPaintClosed(this.parent, e);
        }
    }

    public delegate void __MsPaintCallerCtrl_PaintUpdatedEventHandler(object sender, __MsPaintCallerCtrl_PaintUpdatedEvent e);
}
