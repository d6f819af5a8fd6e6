/*
 * Shows WinForms message boxes moved to the centre of their owner window when possible, and plain
 * unowned boxes otherwise. Three families of public Show overloads differ only in the check made
 * before centring: a non-null owner that is not minimized, a non-null owner flagged visible, or
 * just a non-null owner. Shorter overloads fill missing arguments from DefaultConfig and forward
 * to the seven- or six-argument form of their family. Centring goes through OriginalMessageBox,
 * which installs a thread-local CBT hook just before the box is shown and, on the first
 * activation, moves the box over the owner and removes the hook. If the check fails or the centred
 * path throws, the same text is shown with MessageBox.Show and no owner.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObreLia
{
    public static class CenterMessageBox
    {
        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します (親ウィンドウ可視なし)</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerWindowsState">親ウィンドウのウィンドウ状態</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <param name="icon">ダイアログ ボックスに表示するアイコン</param>
        /// <param name="defaultbutton">ダイアログ ボックスの既定のボタン</param>
        /// <returns>ModalResult</returns>      
        public static DialogResult Show(IWin32Window owner, FormWindowState ownerWindowsState, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon, MessageBoxDefaultButton defaultbutton)
        {
            // Set only after the centred box has returned, so any exception before that point
            // leaves it false and sends control to the plain box below.
            bool result = false;
            // Starts as DialogResult.None, the enum's zero value; one of the two paths below
            // always overwrites it unless the plain MessageBox.Show itself throws, in which case
            // the exception reaches the caller.
            DialogResult modalResult = new DialogResult();
            try
            {
                // Only Minimized is rejected; owners in the Normal and Maximized states both take
                // the centred path.
                if (owner != null && ownerWindowsState != FormWindowState.Minimized)
                {
                    modalResult = OriginalMessageBox.Show(owner, messageBoxText, caption, button, icon, defaultbutton);
                    result = true;
                }
            } catch { }

            // Reached when owner is null, the owner is minimized, or the centred path threw; the
            // box has no owner, so it is not placed over the owner window.
            if(!result)
            {
                modalResult = MessageBox.Show(messageBoxText, caption, button, icon, defaultbutton);
            }

            return modalResult;
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します (親ウィンドウ可視なし)</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerWindowsState">親ウィンドウのウィンドウ状態</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <param name="icon">ダイアログ ボックスに表示するアイコン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, FormWindowState ownerWindowsState, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            // Fills the default button from DefaultConfig (Button1) and forwards to the
            // seven-argument FormWindowState overload; each shorter overload below adds one more
            // default in the same way.
            return Show(owner, ownerWindowsState, messageBoxText, caption, button, icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します (親ウィンドウ可視なし)</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerWindowsState">親ウィンドウのウィンドウ状態</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, FormWindowState ownerWindowsState, string messageBoxText, string caption, MessageBoxButtons button)
        {
            // Adds DefaultConfig.Icon, which is None, to the defaults.
            return Show(owner, ownerWindowsState, messageBoxText, caption, button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します (親ウィンドウ可視なし)</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerWindowsState">親ウィンドウのウィンドウ状態</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, FormWindowState ownerWindowsState, string messageBoxText, string caption)
        {
            // Adds DefaultConfig.Button, which is OK, so only an OK button is shown.
            return Show(owner, ownerWindowsState, messageBoxText, caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します (親ウィンドウ可視なし)</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerWindowsState">親ウィンドウのウィンドウ状態</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, FormWindowState ownerWindowsState, string messageBoxText)
        {
            // Caption defaults to an empty string, so the box gets an empty title.
            return Show(owner, ownerWindowsState, messageBoxText, DefaultConfig.Caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerVisible">親ウィンドウの表示フラグ</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <param name="icon">ダイアログ ボックスに表示するアイコン</param>
        /// <param name="defaultbutton">ダイアログ ボックスの既定のボタン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, bool ownerVisible, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon, MessageBoxDefaultButton defaultbutton)
        {
            // Same pattern as the FormWindowState overload: true only once the centred box has
            // returned.
            bool result = false;
            DialogResult modalResult = new DialogResult();
            try
            {
                // Here the caller decides visibility, so ownerVisible set to false skips centring
                // even when a valid owner is given.
                if (owner != null && ownerVisible)
                {
                    modalResult = OriginalMessageBox.Show(owner, messageBoxText, caption, button, icon, defaultbutton);
                    result = true;
                }
            }
            catch { }

            if (!result)
            {
                // 親ウィンドウに表示できなかった場合は、画面の中央に表示する
                modalResult = MessageBox.Show(messageBoxText, caption, button, icon, defaultbutton);
            }

            return modalResult;
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerVisible">親ウィンドウの表示フラグ</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <param name="icon">ダイアログ ボックスに表示するアイコン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, bool ownerVisible, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            // Forwards with Button1 as the default button; the shorter overloads below add the
            // Icon, Button and Caption defaults in turn, ending at the seven-argument bool
            // overload.
            return Show(owner, ownerVisible, messageBoxText, caption, button, icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerVisible">親ウィンドウの表示フラグ</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, bool ownerVisible, string messageBoxText, string caption, MessageBoxButtons button)
        {
            return Show(owner, ownerVisible, messageBoxText, caption, button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerVisible">親ウィンドウの表示フラグ</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, bool ownerVisible, string messageBoxText, string caption)
        {
            return Show(owner, ownerVisible, messageBoxText, caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>メッセージを表示する親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="ownerVisible">親ウィンドウの表示フラグ</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, bool ownerVisible, string messageBoxText)
        {
            return Show(owner, ownerVisible, messageBoxText, DefaultConfig.Caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <param name="icon">ダイアログ ボックスに表示するアイコン</param>
        /// <param name="defaultbutton">ダイアログ ボックスの既定のボタン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon, MessageBoxDefaultButton defaultbutton)
        {
            bool result = false;
            DialogResult modalResult = new DialogResult();
            try
            {
                // Only a null owner is rejected here; a minimized or hidden owner still takes the
                // centred path, and the box is moved to the centre of whatever rectangle
                // GetWindowRect reports for that owner.
                if (owner != null)
                {
                    modalResult = OriginalMessageBox.Show(owner, messageBoxText, caption, button, icon, defaultbutton);
                    result = true;
                }
            }
            catch { }

            if (!result)
            {
                // 親ウィンドウに表示できなかった場合は、画面の中央に表示する
                modalResult = MessageBox.Show(messageBoxText, caption, button, icon, defaultbutton);
            }

            return modalResult;
        }

        /// <summary>親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <param name="icon">ダイアログ ボックスに表示するアイコン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            // Start of the default-filling chain for the owner-only family, which ends at the
            // six-argument overload above.
            return Show(owner, messageBoxText, caption, button, icon, DefaultConfig.DefaultButton);
        }

        /// <summary>親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="button">ダイアログ ボックスに表示するボタン</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button)
        {
            return Show(owner, messageBoxText, caption, button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <param name="caption">ダイアログ ボックスに表示するテキスト</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption)
        {
            return Show(owner, messageBoxText, caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>親ウィンドウに対応させたメッセージ ボックスを表示します</summary>
        /// <param name="owner">メッセージ ボックスを表示するウィンドウを所有する親ウィンドウを表す System.Windows.Forms.IWin32Window</param>
        /// <param name="messageBoxText">ダイアログ ボックスに表示するテキスト</param>
        /// <returns>ModalResult</returns>
        public static DialogResult Show(IWin32Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, DefaultConfig.Caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
        }

        /// <summary>既定の設定を保持する内部クラスです</summary>
        private static class DefaultConfig
        {
            /// <summary>メッセージ ダイアログ ボックスのタイトルを取得または設定します</summary>
            public static string Caption = "";

            /// <summary>メッセージ ダイアログ ボックスに表示するボタンを取得または設定します</summary>      
            public static MessageBoxButtons Button = MessageBoxButtons.OK;

            /// <summary>メッセージ ダイアログ ボックスに表示するアイコンを取得または設定します</summary>
            public static MessageBoxIcon Icon = MessageBoxIcon.None;

            /// <summary>既定のボタンを取得または設定します</summary>
            public static MessageBoxDefaultButton DefaultButton = MessageBoxDefaultButton.Button1;
        }

        /// <summary>MessageBoxの位置を変更するための内部クラスです</summary>
        private static class OriginalMessageBox
        {
            /// <summary>
            /// Win32 functions used by the centring hook; every parameter and every result is
            /// declared as IntPtr.
            /// </summary>
            [DllImport("user32.dll")]
            static extern IntPtr GetWindowLong(IntPtr hWnd, IntPtr nIndex);

            /// <summary>
            /// Fills a RECT with a window's outer bounds in screen coordinates.
            /// </summary>
            [DllImport("user32.dll")]
            static extern IntPtr GetWindowRect(IntPtr hwnd, [MarshalAs(UnmanagedType.Struct)] ref RECT lpRect);

            /// <summary>
            /// Passing this thread id to SetWindowsHookEx makes the hook see only windows created
            /// on the calling thread, which is the thread that MessageBox.Show creates the box on.
            /// </summary>
            [DllImport("kernel32.dll")]
            static extern IntPtr GetCurrentThreadId();

            [DllImport("user32.dll")]
            static extern IntPtr SetWindowsHookEx(
                IntPtr idHook,
                HOOKPROC lpfn,
                IntPtr hInstance,
                IntPtr threadId);

            /// <summary>
            /// HookProc calls this once the box has been moved, so each hook serves a single box.
            /// </summary>
            [DllImport("user32.dll")]
            static extern IntPtr UnhookWindowsHookEx(IntPtr hHook);

            /// <summary>
            /// Passes the event on to any other CBT hooks on the thread; both branches of HookProc
            /// call it.
            /// </summary>
            [DllImport("user32.dll")]
            static extern IntPtr CallNextHookEx(
                IntPtr hHook,
                IntPtr nCode,
                IntPtr wParam,
                IntPtr lParam);

            [DllImport("user32.dll")]
            static extern IntPtr SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            IntPtr X,
            IntPtr Y,
            IntPtr cx,
            IntPtr cy,
            IntPtr uFlags);

            /// <summary>
            /// Win32 index for the window's module instance handle, used with GetWindowLong to get
            /// the hInstance for SetWindowsHookEx.
            /// </summary>
            private static readonly IntPtr GWL_HINSTANCE = new IntPtr(-6);
            /// <summary>
            /// Hook type for computer-based-training events, which include window activation.
            /// </summary>
            private static readonly IntPtr WH_CBT = new IntPtr(5);
            /// <summary>
            /// CBT event code for a window about to be activated; in that call wParam holds that
            /// window's handle.
            /// </summary>
            private static readonly IntPtr HCBT_ACTIVATE = new IntPtr(5);

            /// <summary>
            /// SetWindowPos flags that combine to 0x0015: keep the box's size, keep its z-order so
            /// hWndInsertAfter is ignored, and do not activate it.
            /// </summary>
            private const uint SWP_NOSIZE = 0x0001;
            private const uint SWP_NOZORDER = 0x0004;
            private const uint SWP_NOACTIVATE = 0x0010;
            /// <summary>
            /// Owner of the box being shown, which HookProc reads to get the rectangle to centre
            /// over; being static, it reflects only the most recent Show call.
            /// </summary>
            private static IWin32Window m_ownerWindow = null;

            /// <summary>
            /// Handle of the installed hook, or IntPtr.Zero when none is installed; HookProc passes
            /// it to CallNextHookEx and clears it after unhooking.
            /// </summary>
            private static IntPtr m_hHook = IntPtr.Zero;

            /// <summary>
            /// Holds the hook's delegate for the life of the process, so that it is not collected
            /// while the native hook can still call it.
            /// </summary>
            private static readonly HOOKPROC m_hookProc = HookProc;

            /// <summary>
            /// Four consecutive ints in the order left, top, right, bottom, which GetWindowRect
            /// fills through its ref parameter; the properties only wrap the private fields.
            /// </summary>
            private struct RECT
            {
                private int _left;
                public int Left
                {
                    get { return _left; }
                    set { _left = value; }
                }

                private int _top;
                public int Top
                {
                    get { return _top; }
                    set { _top = value; }
                }

                private int _right;
                public int Right
                {
                    get { return _right; }
                    set { _right = value; }
                }

                private int _bottom;
                public int Bottom
                {
                    get { return _bottom; }
                    set { _bottom = value; }
                }

                /// <summary>
                /// Sets all four edges to ini; HookProc passes 0, so a rectangle that GetWindowRect
                /// does not fill stays all zero.
                /// </summary>
                public RECT(int ini)
                {
                    _left = ini;
                    _top = ini;
                    _right = ini;
                    _bottom = ini;
                }
            }

            /// <summary>
            /// Each Show overload runs the same steps: record the owner, install the hook on the
            /// current thread, then call MessageBox.Show with that owner. The hook has to exist
            /// first, because MessageBox.Show blocks until the box is closed and the activation the
            /// hook must catch happens inside that call. This overload takes the caption, buttons,
            /// icon and default button from DefaultConfig.
            /// </summary>
            public static DialogResult Show(IWin32Window owner, string messageBoxText)
            {
                m_ownerWindow = owner;
                // Throws NullReferenceException for a null owner; the public CenterMessageBox
                // overloads check for null before calling.
                IntPtr hInstance = GetWindowLong(m_ownerWindow.Handle, GWL_HINSTANCE);
                IntPtr threadId = GetCurrentThreadId();
                m_hHook = SetWindowsHookEx(WH_CBT, m_hookProc, hInstance, threadId);
                return MessageBox.Show(m_ownerWindow, messageBoxText, DefaultConfig.Caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
            }

            /// <summary>
            /// Same steps as above; only the caption comes from the caller.
            /// </summary>
            public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption)
            {
                m_ownerWindow = owner;
                IntPtr hInstance = GetWindowLong(m_ownerWindow.Handle, GWL_HINSTANCE);
                IntPtr threadId = GetCurrentThreadId();
                m_hHook = SetWindowsHookEx(WH_CBT, m_hookProc, hInstance, threadId);
                return MessageBox.Show(m_ownerWindow, messageBoxText, caption, DefaultConfig.Button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
            }

            /// <summary>
            /// The caption and buttons come from the caller; the icon and default button come from
            /// DefaultConfig.
            /// </summary>
            public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button)
            {
                m_ownerWindow = owner;
                IntPtr hInstance = GetWindowLong(m_ownerWindow.Handle, GWL_HINSTANCE);
                IntPtr threadId = GetCurrentThreadId();
                m_hHook = SetWindowsHookEx(WH_CBT, m_hookProc, hInstance, threadId);
                return MessageBox.Show(m_ownerWindow, messageBoxText, caption, button, DefaultConfig.Icon, DefaultConfig.DefaultButton);
            }

            /// <summary>
            /// Only the default button comes from DefaultConfig.
            /// </summary>
            public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
            {
                m_ownerWindow = owner;
                IntPtr hInstance = GetWindowLong(m_ownerWindow.Handle, GWL_HINSTANCE);
                IntPtr threadId = GetCurrentThreadId();
                m_hHook = SetWindowsHookEx(WH_CBT, m_hookProc, hInstance, threadId);
                return MessageBox.Show(m_ownerWindow, messageBoxText, caption, button, icon, DefaultConfig.DefaultButton);
            }

            /// <summary>
            /// This is the overload that the public CenterMessageBox.Show methods call, and every
            /// argument comes from the caller.
            /// </summary>
            public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon, MessageBoxDefaultButton defaultbutton)
            {
                m_ownerWindow = owner;
                IntPtr hInstance = GetWindowLong(m_ownerWindow.Handle, GWL_HINSTANCE);
                IntPtr threadId = GetCurrentThreadId();
                m_hHook = SetWindowsHookEx(WH_CBT, m_hookProc, hInstance, threadId);
                return MessageBox.Show(m_ownerWindow, messageBoxText, caption, button, icon, defaultbutton);
            }

            /// <summary>
            /// Signature of a CBT hook callback: nCode is the event code, and the meaning of wParam
            /// and lParam depends on it.
            /// </summary>
            private delegate IntPtr HOOKPROC(IntPtr nCode, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// Called by Windows for CBT events on this thread while the hook is installed. Only
            /// the first HCBT_ACTIVATE after installation is acted on: the window named in wParam
            /// is moved over the owner and the hook is removed.
            /// </summary>
            private static IntPtr HookProc(IntPtr nCode, IntPtr wParam, IntPtr lParam)
            {
                if (nCode == HCBT_ACTIVATE)
                {
                    RECT rect1 = new RECT(0);

                    RECT rect2 = new RECT(0);

                    // rect1 receives the owner's rectangle and rect2 the box's rectangle; both are
                    // in screen coordinates, so the computed position can go straight to
                    // SetWindowPos.
                    GetWindowRect(m_ownerWindow.Handle, ref rect1);

                    GetWindowRect(wParam, ref rect2);

                    // Owner's left edge plus half its width, minus half the box's width, using
                    // integer division. Example: an owner from (100,50) to (900,650) and a 300×150
                    // box give x = 100 + 400 − 150 = 350 and y = 50 + 300 − 75 = 275.
                    IntPtr x = (IntPtr)(rect1.Left + (rect1.Right - rect1.Left) / 2 - (rect2.Right - rect2.Left) / 2);
                    IntPtr y = (IntPtr)(rect1.Top + (rect1.Bottom - rect1.Top) / 2 - (rect2.Bottom - rect2.Top) / 2);

                    // Moves the box only; cx and cy are zero because SWP_NOSIZE makes SetWindowPos
                    // ignore them.
                    SetWindowPos(wParam, IntPtr.Zero, x, y, IntPtr.Zero, IntPtr.Zero,
                      (IntPtr)(SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE));

                    // Called before unhooking, while m_hHook still names the installed hook.
                    IntPtr result = CallNextHookEx(m_hHook, nCode, wParam, lParam);
                    // Because the hook is removed after the first activation, later activations of
                    // the box do not move it again, and the next Show starts with no hook
                    // installed.
                    UnhookWindowsHookEx(m_hHook);
                    m_hHook = IntPtr.Zero;

                    return result;
                } else
                {
                    // All other CBT events pass through unchanged.
                    return CallNextHookEx(m_hHook, nCode, wParam, lParam);
                }
            }
        }
    }
}
