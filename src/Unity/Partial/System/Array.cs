/*
 * Maps each element of an array through a converter into a new array of the same length, keeping
 * order; for example [1, 2, 3] with x => x * 2 gives [2, 4, 6], and an empty array gives an empty
 * one.
 */
using System;

namespace Unity.Partial.System
{
    public abstract class Array
    {
        public static TOutput[] ConvertAll<TInput, TOutput>(TInput[] array, global::System.Converter<TInput, TOutput> converter)
        {
            // Both arguments are checked before allocating, and a null one throws
            // ArgumentNullException naming it.
            if (array == null)
            {
                throw new global::System.ArgumentNullException("array");
            }

            if (converter == null)
            {
                throw new global::System.ArgumentNullException("converter");
            }

            var newArray = new TOutput[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                newArray[i] = converter.Invoke(array[i]);
            }
            return newArray;
        }
    }
}
