/*
 * Bounded last-in, first-out stack kept in a LinkedList whose first node is the top. When the
 * stack is full, Push drops the bottom item: with limit 3, pushing a, b, c and d leaves d, c, b,
 * and a is lost. Pop and Peek throw InvalidOperationException when the stack is empty.
 */
using System.Collections.Generic;

namespace SyreVan.Text.ObjectModel.Controller
{
    public class MaxStack<T>
    {
        private int _limit;
        private LinkedList<T> _list;

        public MaxStack(int maxSize)
        {
            _limit = maxSize;
            _list = new LinkedList<T>();
        }

        public void Push(T value)
        {
            if (_list.Count==_limit)
            {
                _list.RemoveLast();
            }
            _list.AddFirst(value);
        }

        public T Pop()
        {
            if (_list.Count > 0)
            {
                var val = _list.First.Value;
                _list.RemoveFirst();
                return val;
            }

            throw new System.InvalidOperationException("The Stack is empty");
        }

        public T Peek()
        {
            if (_list.Count > 0)
            {
                return _list.First.Value;
            }

            throw new System.InvalidOperationException("The Stack is empty");
        }

        public void Clear()
        {
            _list.Clear();
        }

        public int Count { get { return _list.Count; } }

    }
}
