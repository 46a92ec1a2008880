/*
 * Lets a window register a callback that runs after every change of the inner password box.
 */
using System;

namespace CheckCode
{
    /// <summary>
    /// 注册窗口的密码框，内容变化时通知窗口
    /// </summary>
    public class MyPassword : Controls.HintPasswordBox
    {
        public void setHandleFunc(Action func)
        {
            passwordBox.PasswordChanged += (sender, e) => func();
        }
    }
}
