/*
 * Serializable holder with only public fields and no logic, so callers fill and read it directly.
 * devParam holds untyped objects whose meaning is not fixed here.
 */
using System;

namespace PriraVik
{
    [Serializable()]  
    public class DevInfo
    {
        public DevType  devType;                    //DLC设备类型
        public ZALDANOConnetType connetType;            //DLC连接类型
        public ZALDANOMainMSGType msgType;              //主界面提示信息类型
        public Object[] devParam;


        public string devCode;                      //DLC设备序列号
        public string devVsersion;                  //DLC固件版本
        public string devLang;                      //语言版本
        public string magStr;                       //主界面提示信息
    }
}
