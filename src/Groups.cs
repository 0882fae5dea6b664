using System;
using System.Collections.Generic;

namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// Ordered rows of five values; a row is read back by its index as Item1 to Item5.
    /// </summary>
    public class Groups<T1, T2, T3, T4, T5>
    {
        List<Tuple<T1, T2, T3, T4, T5>> _items = new List<Tuple<T1, T2, T3, T4, T5>>();

        public int Count
        {
            get { return _items.Count; }
        }

        public Tuple<T1, T2, T3, T4, T5> this[int index]
        {
            get { return _items[index]; }
        }

        public void AddItem(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
        {
            _items.Add(Tuple.Create(item1, item2, item3, item4, item5));
        }
    }
}
