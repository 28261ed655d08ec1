using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALTETRA.Config
{
    public enum MyEditors
    {
        Check,
        Dictionary,
        Double,
        Integer,
        TimeInterval
    }

    public enum MyViewers
    {
        Check,
        Dictionary,
        Double,
        Integer,
        Time
    }

    // словарь: заголовок и значение каждого пункта
    public class z : ConfigEditor
    {
        public List<ac> items = new List<ac>();

        public void AddItem(int captionID, long value)
        {
            items.Add(new ac(captionID, value));
        }
    }

    // дробное число в пределах min..max в формате format
    public class w : ConfigEditor
    {
        public double min, max;
        public string format;

        public w(double min, double max, string format)
        {
            this.min = min;
            this.max = max;
            this.format = format;
        }
    }

    // целое число в пределах min..max
    public class s : ConfigEditor
    {
        public int min, max;

        public s(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
