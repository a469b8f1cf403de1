/*
 * A fixed-capacity stack that, when full, discards its oldest item on Push instead of growing, so
 * the history managers keep only the newest entries.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace TalmeRen.History.Model
{
    public class MaxStack<T>
    {
        T[] elementArray;
        int count = 0;
        /// <summary>
        /// Capacity set by the constructor; it is zero for the parameterless constructor and for
        /// any max of zero or less.
        /// </summary>
        int copacity;

        public MaxStack()
        {
            elementArray = new T[count];
        }

        public MaxStack(int max)
        {
            if (max > count)
            {
                elementArray = new T[max];
                copacity = max;
            }
            else
            {
                elementArray = new T[count];
                copacity = count;
            }            
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Full case example: with capacity 3 holding A, B, C, pushing D copies B and C to the
        /// front of a new array and stores D last, leaving B, C, D.
        /// </summary>
        public void Push(T item)
        {
            T[] tempList = elementArray;
            if (count >= copacity)
            {
                // Allocated with count items, which equals capacity here; with zero capacity the
                // new item is shifted out at once and nothing is stored.
                if (copacity == 0)
                {
                    return;
                }
                elementArray = new T[count];
                for (int i = 0; i < count - 1; i++)
                {
                    elementArray[i] = tempList[i + 1];
                }
                elementArray[count - 1] = item;
                count = copacity;
                return;
            }
            if (count < copacity)
            {
                elementArray[count] = item;
                count = count + 1;
                return;
            }
        }

        /// <summary>
        /// The vacated slot is reset to default so the stack keeps no reference to the popped item;
        /// popping an empty stack reads index -1, and the resulting exception is caught and
        /// replaced by an Exception with the message below.
        /// </summary>
        public T Pop()
        {
            T result;
            T[] tempList;
            try
            {
                result = elementArray[count - 1];
                elementArray[count - 1] = default(T);
                tempList = elementArray;
                count = count - 1;
                if (count > copacity)
                {
                    elementArray = new T[count];
                    for (int i = 0; i < count; i++)
                    {
                        elementArray[i] = tempList[i];
                    }
                }
                return result;
            }
            catch
            {
                throw new Exception("Stack is empty...");
            }
        }

        /// <summary>
        /// Pops once per item counted on entry, so every slot is reset to default; on an empty
        /// stack the loop does nothing.
        /// </summary>
        public void Clear()
        {
            int tc = count;
            for (int i = 0; i < tc; i++)
            {
                this.Pop();
            }
        }

        public T Peek()
        {
            try
            {
                return elementArray[count - 1];
            }
            catch
            {
                throw new Exception("Stack is empty...");
            }
        }

        /// <summary>
        /// Checks only the first count slots with Equals, starting from the oldest item.
        /// </summary>
        public bool Contains(T item)
        {
            for (int i = 0; i < count; i++)
            {
                if (elementArray[i].Equals(item))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
