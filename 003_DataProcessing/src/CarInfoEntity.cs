using System.Collections.Generic;
using DraleRix;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace DataProcessing
{
    /// <summary>
    /// Helper that turns JSON text into a list or into a caller-chosen type such as a dictionary of
    /// these models.
    /// </summary>
    class CarInfoEntity
    {
        /// <summary>
        /// json字符传{"aaa":123,"bbb":"123"} ---> 只支持list集合<T>
        ///                                   <实体对象>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<T> getList<T>(string json)
        {
            // The parsed result is cast with "as", so if the manager returns something other than
            // a List of T this gives null rather than throwing.
            return DraleRix.ZALDANOJsonManager.ParseJSON<List<T>>(json)as List<T>;
        }


        /// <summary>
        /// T = Dictionary<int,string> 指定字典
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object pastoDic<T>(string json)
        {
            // T is chosen by the caller, so the result has to be cast back by the caller.
            return JsonConvert.DeserializeObject<T>(json);
        }

    }
}
