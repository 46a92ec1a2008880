/*
 * A hint text box that exposes its text as Password and calls a registered callback after every
 * text change.
 */
using System;

namespace CheckCode
{
    /// <summary>
    /// 注册窗口的输入框，内容变化时通知窗口
    /// </summary>
    public class TextBoxView : Controls.HintTextbox
    {
        public string Password
        {
            get { return Text; }
        }

        public void setHandleFunc(Action func)
        {
            TextChanged += (sender, e) => func();
        }
    }
}
