/*
 * A plain data record for one policy: a name, a subkey, a Type and integer version bounds.
 */
using System;

namespace ELRORIA
{
    internal class PolicyInfo
    {
        public string Name;
        public string Subkey;
        public Type PolicyType;
        public int MinVersion;
        public int MaxVersion;
    }
}
