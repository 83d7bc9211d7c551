// Stand-in for FullSerializer's fsSerializer: hands the work on to Newtonsoft.Json, keeping the runtime type of boxed values.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsSerializer
    {
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                var serializer = fsNewtonsoft.Create();
                var writer = new JTokenWriter();
                if (instance != null && instance.GetType() != storageType)
                    fsBoxedConverter.Instance.WriteJson(writer, instance, serializer);
                else
                    serializer.Serialize(writer, instance, storageType);
                data = new fsData(writer.Token ?? JValue.CreateNull());
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        /// <summary>
        /// On the plain path the incoming result is replaced by a new object, whereas
        /// FullSerializer deserializes into an existing non-null result.
        /// </summary>
        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                var serializer = fsNewtonsoft.Create();
                var reader = data.Token.CreateReader();
                if (fsBoxedConverter.IsBoxed(data.Token))
                {
                    reader.Read();
                    result = fsBoxedConverter.Instance.ReadJson(reader, storageType, result, serializer);
                }
                else
                    result = serializer.Deserialize(reader, storageType);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }
    }
}
