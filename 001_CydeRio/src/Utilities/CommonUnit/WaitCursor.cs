/*
 * Swaps the Windows Forms cursor for the wait cursor and back, through a lazily created shared
 * instance. WaitCursolOn saves the current cursor before the swap and WaitCursolOff restores it,
 * so calls must come in On-then-Off pairs. A second On before Off saves the wait cursor itself,
 * which Off then restores.
 */
using System.Windows.Controls;
using System.Windows.Forms;

namespace CydeRio.Utilities.CommonUnit
{
    /// <summary>
    /// カーソル制御クラス
    /// </summary>
    class WaitCursor
    {
        /// <summary>
        /// Exposed through preCursor, so outside code can change what WaitCursolOff restores.
        /// </summary>
        private Cursor _preCursor;
        static WaitCursor instance;

        /// <summary>
        /// 共有インスタンス
        /// </summary>
        public static WaitCursor Instance
        {
            get
            {
                if (instance == null) instance = new WaitCursor();
                return instance;

            }
        }

        public Cursor preCursor
        {
            get { return _preCursor; }
            set { _preCursor = value; }
        }
        /// <summary>
        /// カーソルを砂時計にする
        /// </summary>
        public void WaitCursolOn()
        {
            //以前のCursor保存
            _preCursor = System.Windows.Forms.Cursor.Current;
            //WaitCursorに変更
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        }

        /// <summary>
        /// カーソルを元に戻す
        /// </summary>
        public void WaitCursolOff()
        {
            //変更したカーソルを戻す
            System.Windows.Forms.Cursor.Current = _preCursor;
        }
    }
}
