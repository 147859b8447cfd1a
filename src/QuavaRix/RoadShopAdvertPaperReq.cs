/*
 * Encodes a request that carries no data fields. Write produces only an empty struct terminated by
 * Stop, and Read discards whatever fields arrive until it reaches Stop.
 */
using System;
using Thrift.Protocol;

namespace QuavaRix
{
    public class RoadShopAdvertPaperReq : ReqBase, TBase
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
                    // Every ID, known to a peer or not, lands in default. Skip reads past the full
                    // payload so that the stream stays aligned for the next header.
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
                TStruct struc = new TStruct("RoadShopAdvertPaperReq");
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
