/*
 * Sets the text of a TextBox, Label or Button from any thread by running the assignment
 * synchronously on the given dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace BranoVik
{
    public static class UIDispatchUtils
    {
        public static void UIDispatch(System.Windows.Threading.Dispatcher dispat,TextBox text,Object str) {

            dispat.Invoke(new Action(delegate()
            {



                      // A non-string value makes this cast throw InvalidCastException inside
                      // Invoke, which rethrows it to the caller.
                      text.Text = (String)str;



            }), null);
        
        }
        public static void UIDispatch(System.Windows.Threading.Dispatcher dispat, Label text, Object str)
        {

            dispat.Invoke(new Action(delegate()
            {



                text.Content = (String)str;



            }), null);

        }
        public static void UIDispatch(System.Windows.Threading.Dispatcher dispat, Button btn, Object str)
        {

            dispat.Invoke(new Action(delegate()
            {



                btn.Content = (String)str;



            }), null);

        }
    }
}
