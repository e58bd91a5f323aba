/*
 * Shows the client settings as a two-column table built from ConfigItems. Each row pairs a label
 * with an input named after a BASECONFIG field, filled from publicDataArea.baseConfig by
 * reflection. Saving copies every input into a copy of that struct and writes it with
 * cs_xml_op.editConfig. Only if that succeeds does it write the memory settings with
 * editMemeryClearFlag. The running client's publicDataArea.baseConfig is not changed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace talsaVia
{
    /// <summary>
    /// 参数配置窗口：每个配置项一行，控件名即BASECONFIG的字段名
    /// </summary>
    public class frmConfig : Form
    {
        /// <summary>
        /// Each row is {BASECONFIG field name, label}, in screen order. Every name must be a public
        /// string field of BASECONFIG, or GetField gives null and the form fails. That is why the
        /// integer WinHeight and WinWidth are not listed, only their string forms.
        /// </summary>
        private static readonly string[,] ConfigItems =
        {
            { "wanLoginUrl", "外网登录地址" },
            { "lanLoginUrl", "内网登录地址" },
            { "accessMode", "访问方式（1：外网）" },
            { "tThresholds", "请求超时（毫秒）" },
            { "Https", "Https" },
            { "autoCheck", "使用系统代理" },
            { "isBorderStyle", "无边框（1：是）" },
            { "NavigationSound", "导航声音" },
            { "LoginSound", "登录声音" },
            { "JSErr", "显示脚本错误（1：是）" },
            { "sTitle", "窗口标题" },
            { "IERegVersion", "IE版本序号" },
            { "codePage", "代码页" },
            { "cacheDisable", "禁用缓存" },
            { "iniWinHeight", "窗口高度" },
            { "initWinWidth", "窗口宽度" },
            { "MemoryClear", "内存清理（1：是）" },
            { "MemoryAlarmValue", "内存清理阈值（MB）" }
        };

        private TableLayoutPanel tlpConfig;

        public frmConfig()
        {
            this.Text = "参数配置";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            tlpConfig = new TableLayoutPanel();
            tlpConfig.ColumnCount = 2;
            tlpConfig.AutoSize = true;
            tlpConfig.Padding = new Padding(10);
            for (int i = 0; i < ConfigItems.GetLength(0); i++)
            {
                // A field that is still null gives an empty text box.
                string value = (string)typeof(publicDataArea.BASECONFIG).GetField(ConfigItems[i, 0]).GetValue(publicDataArea.baseConfig);
                Control input;
                if (ConfigItems[i, 0] == "autoCheck")
                {
                    // autoCheck被Convert.ToBoolean读取，只保存True/False
                    input = new CheckBox { Checked = bool.TrueString.Equals(value, StringComparison.OrdinalIgnoreCase) };
                }
                else
                {
                    input = new TextBox { Text = value, Width = 300 };
                }
                // SaveConfig uses this Name as the key to find the input again in
                // tlpConfig.Controls.
                input.Name = ConfigItems[i, 0];
                tlpConfig.Controls.Add(new Label { Text = ConfigItems[i, 1], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                tlpConfig.Controls.Add(input, 1, i);
            }
            Button btnSave = new Button { Text = "保存", AutoSize = true };
            btnSave.Click += new EventHandler(btnSave_Click);
            // The button goes in the row after the last item, row 18.
            tlpConfig.Controls.Add(btnSave, 1, ConfigItems.GetLength(0));
            this.AcceptButton = btnSave;
            this.Controls.Add(tlpConfig);
        }

        /// <summary>
        /// 保存配置：1成功，0出错，-1配置文件不存在
        /// </summary>
        internal int SaveConfig()
        {
            // BASECONFIG is a struct, so all fields are set on this one boxed copy;
            // FieldInfo.SetValue on an unboxed struct would change only a temporary. The box is
            // unboxed after the loop, and publicDataArea.baseConfig itself stays as it was.
            object config = publicDataArea.baseConfig;
            for (int i = 0; i < ConfigItems.GetLength(0); i++)
            {
                Control input = tlpConfig.Controls[ConfigItems[i, 0]];
                FieldInfo field = typeof(publicDataArea.BASECONFIG).GetField(ConfigItems[i, 0]);
                // A checkbox is stored as "True" or "False".
                field.SetValue(config, input is CheckBox ? ((CheckBox)input).Checked.ToString() : input.Text);
            }
            publicDataArea.BASECONFIG configValue = (publicDataArea.BASECONFIG)config;
            int result = cs_xml_op.editConfig(configValue);
            // The result becomes editMemeryClearFlag's only when the main save returned 1;
            // otherwise editConfig's 0 or -1 is returned.
            if (result == 1)
            {
                result = cs_xml_op.editMemeryClearFlag(configValue.MemoryClear, configValue.MemoryAlarmValue);
            }
            return result;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The default branch covers -1 and any other result.
            switch (SaveConfig())
            {
                case 1:
                    MessageBox.Show("配置已保存，重新启动客户端后生效！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                    break;
                case 0:
                    MessageBox.Show("配置保存失败！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                default:
                    MessageBox.Show("配置文件不存在，请重新初始化数据！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }
    }
}
