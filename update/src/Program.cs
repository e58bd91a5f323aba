/*
 * Entry point that opens the update window only when exactly two arguments are passed and they
 * match the two expected strings. Any other launch shows a warning and ends. An exception from
 * setup or from the window is shown in an error box.
 */
using System;
using System.Windows.Forms;


namespace update
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] Args)
        {
            try
            {
                if (Args.Length != 2)
                {
                    MessageBox.Show("当前程序不允许自行运行！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // Both arguments are compared case-sensitively and in this order.
                    if (Args[0].Equals("ls-client-update") && Args[1].Equals("is-must-have-parent"))
                    {
                        // The system path is read before the form is created.
                        BaseMethodClass.GetSystemPath();
                        // Visual styles and text rendering must be set before any window is
                        // created.
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new frmUpdate());
                    }
                    else
                    {
                        MessageBox.Show("当前程序不允许自行运行！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from setup or from the update window is shown as it is.
                MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
