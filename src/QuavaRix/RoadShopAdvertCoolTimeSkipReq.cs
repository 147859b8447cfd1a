/*
 * Serializes a request that has no fields of its own. Write emits an empty struct (begin, Stop,
 * end), and Read skips every field it meets, so anything a peer adds is consumed and ignored.
 */
using System;
using Thrift.Protocol;

namespace QuavaRix
{
    public class RoadShopAdvertCoolTimeSkipReq : ReqBase, TBase
    {

        public void Read(TProtocol ip)
        {
            ip.IncrementRecursionDepth();
            try
            {
                TField field;
                ip.ReadStructBegin();
                while (true)
                {
                    field = ip.ReadFieldBegin();
                    if (field.Type == TType.Stop)
                    {
                        break;
                    }
                    // With no case labels, every ID falls to default. Skip consumes each field's
                    // whole payload so that the loop reaches the Stop marker.
                    switch (field.ID)
                    {
                        default:
                            TProtocolUtil.Skip(ip, field.Type);
                            break;
                    }
                    ip.ReadFieldEnd();
                }
                ip.ReadStructEnd();
            }
            finally
            {
                ip.DecrementRecursionDepth();
            }
        }

        public void Write(TProtocol op)
        {
            op.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("RoadShopAdvertCoolTimeSkipReq");
                op.WriteStructBegin(struc);
                op.WriteFieldStop();
                op.WriteStructEnd();
            }
            finally
            {
                op.DecrementRecursionDepth();
            }
        }

    }

}
