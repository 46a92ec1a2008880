using System;
using System.Collections.Generic;

namespace PriraVik
{
    /// <summary>
    /// 弹出信息展示类
    /// </summary>
    public class MSGDispatchType
    {
        /// <summary>
        /// 事件委托
        /// </summary>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        public delegate void DispatchFunc(MSGType type, object msg);
        /// <summary>
        /// Null until set through the delegate constructor; the parameterless constructor leaves no
        /// handler, so callers must check before invoking.
        /// </summary>
        public MSGDispatchType.DispatchFunc dispatch_func;
        /// <summary>
        /// 支持事件委托的构造方法
        /// </summary>
        /// <param name="func"></param>
        public MSGDispatchType(MSGDispatchType.DispatchFunc func)
        {
            this.dispatch_func = func;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public MSGDispatchType()
        {
        }

    }

    /// <summary>
    /// 插件加载的顺序类
    /// </summary>
    public class PluginSortType
    {
        /// <summary>
        /// 对应的Json文件版本
        /// </summary>
        public string version;
        /// <summary>
        /// 插件的排序列列表
        /// </summary>
        public List<PluginSortItem> items;
    }
    /// <summary>
    /// 插件加载的顺序的元素类
    /// </summary>
    public class PluginSortItem : IComparable<PluginSortItem>
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int index;
        /// <summary>
        /// 插件ID
        /// </summary>
        public string PluginID;
        /// <summary>
        /// 插件的版本号
        /// </summary>
        public string Version;

        /// <summary>
        /// 重写的比较器
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int CompareTo(PluginSortItem item)
        {
            // A null argument sorts after this item, so nulls end up at the end of a sorted list.
            if (item == null)
            {
                return -1;
            }
            // Orders by index ascending only; PluginID and Version play no part, so equal indexes
            // compare as equal and their relative order after List.Sort is not kept.
            if (item.index == this.index)
            {
                return 0;
            }
            if (item.index > this.index)
            {
                return -1;
            }
            return 1;
        }
    }
}
