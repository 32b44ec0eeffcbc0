/*
 * Handles events on the main form: one button writes fixed values into three text boxes, and a
 * menu item switches the tool into ESC (receipt) mode by showing its group boxes, setting the mode
 * flags and resetting status labels. Dispose releases the designer components before the base form
 * cleans up.
 */
using System;
using System.Windows.Forms;
namespace PTtestDemo
{
    public partial class Form1 : Form
    {
        /** ****************************************************************************************
        *  @Name    : button56_Click_1
        *  @Input   : - sender*: 
        *             - e*: 
        *  @Output  : void
        *  @Brief   : UDP功能
        **************************************************************************************** */ 
        private void button56_Click_1(object sender, EventArgs e)
        {
           
            // Each click overwrites whatever the user typed in these three boxes with 4, 5 and 5.
            textBox24_1.Text = "4";
            textBox25_2.Text = "5";
            textBox24_3.Text = "5";
        }

        /** ****************************************************************************************
        *  @Name    : toolStripMenuItem1_Click
        *  @Input   : - sender*: 
        *             - e*: 
        *  @Output  : void
        *  @Brief   : 界面选择
        **************************************************************************************** */ 
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            
        }

        /** **************************************************************************************** 
        *  @Name    : 票据机ToolStripMenuItem_Click
        *  @Input   : - sender*: 
        *             - e*: 
        *  @Output  : void
        *  @Brief   : 票据机界面
        **************************************************************************************** */ 
        private void 票据机ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both calls pass the same second value, 199, with first values 119 and 18.
            show_groupbox(groupBox_basicfunction, 119, 199);
            show_groupbox(groupBox_function_select, 18, 199);

            // The flags are set as a pair, so ESC is on and TSPL is off; setting only one would
            // leave both true if TSPL was active before.
            gb_is_esc = true;
            gb_is_tspl = false;

            groupBox_udp_setting_fm1.Visible = true;
           
            label86_demo.Text = "当前工具模式为：ESC（票据）";
            // The printer status label reads 'unknown' on every switch, dropping any earlier
            // state.
            label94_printer_state.Text = "未知";
            comboBox_esc.Enabled = true;
        }

        /** ****************************************************************************************
        *  @Name    : Dispose
        *  @Input   : - disposing*: 
        *  @Output  : void
        *  @Brief   : 释放所有使用的资源。
        **************************************************************************************** */ 
        protected override void Dispose(bool disposing)
        {
            // components may be null when no designer components exist, and it is disposed only
            // when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs whether or not disposing is true.
            base.Dispose(disposing);
        }
 
    }
}
