// Stand-in for Apache Thrift's Thrift.Collections.THashSet: the set type that Thrift's C# code
// uses for set<> fields; here a plain HashSet.
using System.Collections.Generic;

namespace Thrift.Collections
{
    public class THashSet<T> : HashSet<T>
    {
    }
}
