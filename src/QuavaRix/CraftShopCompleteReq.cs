/*
 * Describes a message with no fields: Write emits a struct holding only the stop marker, and Read
 * consumes and discards every field until it reaches stop.
 */
using Facebook.Unity;
using System;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRix
{
  public class CraftShopCompleteReq : ReqBase, TBase
  {
    public void Read(TProtocol ip)
    {
      ip.IncrementRecursionDepth();
      try
      {
        ip.ReadStructBegin();
        while (true)
        {
          TField tfield = ip.ReadFieldBegin();
          bool flag = tfield.Type == TType.Stop;
          if (flag)
          {
            break;
          }
          // Each incoming field is skipped by its wire type, so any payload a sender includes is
          // consumed and ignored instead of desynchronising the stream.
          TProtocolUtil.Skip(ip, tfield.Type);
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
        TStruct struc = new TStruct("CraftShopCompleteReq");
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
