/*
 * Serializable triple of strings. The parameterless constructor leaves all three null, and the
 * other assigns c, n and t in order.
 */
using System;

namespace PriraVik
{
    [Serializable()]  
    public class LangType
    {
        public string code;
        public string name;
        public string tooltipStr;

        public LangType()
        { }
        public LangType(string c,string n,string t)
        { 
            code=c;
            name=n;
            tooltipStr = t;
        }
    }

}
