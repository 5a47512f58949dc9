/*
 * A serializable holder for the single data string of a JSON envelope.
 */
using System;

namespace DalraVo.Crosspromotion
{
    [Serializable]
    internal class Data
    {
        public string data;
    }
}
