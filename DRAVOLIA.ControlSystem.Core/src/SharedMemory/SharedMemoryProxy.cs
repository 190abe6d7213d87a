/*
 * Maps a plain layout object onto a region of PLC shared memory with .NET remoting. Init walks the
 * target's public instance fields and gives each a running offset from this proxy's base offset;
 * for a nested MarshalByRefObject field it builds a child proxy at that offset and stores the
 * child's transparent proxy in the field. Field reads and writes on the transparent proxy reach
 * Invoke as FieldGetter and FieldSetter messages: primitive fields go to SharedMemoryUtil at their
 * offset, while nested fields return the stored child proxy or copy a given object's fields
 * through it. Nothing is cached, so every read goes to memory.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TG.Communication.Enums;

namespace DRAVOLIA.ControlSystem.Core.SharedMemory
{
    internal class SharedMemoryProxy : RealProxy
    {
        private readonly MarshalByRefObject targetObject;
        private readonly MemoryType memoryType;
        private readonly int offset;
        /// <summary>
        /// Total bytes of this block, nested blocks included; the parent adds it to its running
        /// offset.
        /// </summary>
        private int size;

        public SharedMemoryProxy(SharedMemoryDefinition memDef, MemoryType memoryType) : this(memDef, memoryType, 0)
        {
        }
        /// <summary>
        /// Keyed by field name, which FieldGetter and FieldSetter messages carry.
        /// </summary>
        private readonly IDictionary<string, MyFieldInfo> fieldData = new Dictionary<string, MyFieldInfo>();

        private class MyFieldInfo
        {
            public int offset;
            public FieldInfo fieldInfo;
            public bool isInShared;
        }

        /// <summary>
        /// Passing the target's type lets the transparent proxy be cast to that type.
        /// </summary>
        private SharedMemoryProxy(MarshalByRefObject target, MemoryType memoryType, int offset) : base(target.GetType())
        {
            targetObject = target;
            this.memoryType = memoryType;
            this.offset = offset;
            Init();
        }

        private void Init()
        {
            // Only public instance fields count, so properties and constants take no space.
            var fields = targetObject.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            var currentOffset = 0;
			foreach (var field in fields)
			{
			    var fieldType = field.FieldType;

			    int size;
			    bool isInShmem;
                if (fieldType.IsSubclassOf(typeof(MarshalByRefObject)))
			    {
			        var nestedMemDef = (MarshalByRefObject) Activator.CreateInstance(fieldType);
			        // The child's base offset is this block's base plus the bytes laid out so far.
			        var nestedProxy = new SharedMemoryProxy(nestedMemDef, memoryType, offset + currentOffset);
			        field.SetValue(targetObject, nestedProxy.GetTransparentProxy());
			        size = nestedProxy.size;
			        // The field itself holds the child's transparent proxy inside the target
			        // object; only its child fields live in memory.
			        isInShmem = false;
			    }
			    else
			    {
			        if(!IsAllowedType(fieldType))
			            throw new Exception("Unsupported type " + fieldType);
			        // A string or array passes IsAllowedType but gets 0 here, so such a field
			        // throws below.
			        size = SizeOfPrimitiveType(fieldType);
                    if(size == 0)
                        throw new Exception("Unsupported type " + fieldType);
			        isInShmem = true;
			    }

			    fieldData.Add(field.Name, new MyFieldInfo
				{
					offset = offset + currentOffset,
					fieldInfo = field,
					isInShared = isInShmem,
				});


				// Example: ManualMovementCommand puts movementType at 0, x at 4, y at 12, z at 20
				// and speed at 28, giving a size of 36.
				currentOffset += size;
			}

			this.size = currentOffset;
		}


        private int SizeOfPrimitiveType(Type type)
        {
            // determining size by Marshal.SizeOf doesn't work, because it returns size of bool (and possibly other primitive types) as 4, but PLC treats them as 1
			if (type.IsEnum) return Marshal.SizeOf(type.GetEnumUnderlyingType());
            if (type.IsPrimitive)
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Byte:
                        return 1;
                    case TypeCode.UInt16:
                        return 2;
                    case TypeCode.UInt32:
                        return 4;
                    case TypeCode.UInt64:
                        return 8;
                    case TypeCode.Int16:
                        return 2;
                    case TypeCode.Int32:
                        return 4;
                    case TypeCode.Int64:
                        return 8;
                    case TypeCode.Decimal:
                        return 16;
                    case TypeCode.Double:
                        return 8;
                    case TypeCode.Single:
                        return 4;
                    default:
                        return 0;
                }
            }
            return 0;
        }


        private bool IsAllowedType(Type type)
        {
            if (type.IsEnum) return IsAllowedType(type.GetEnumUnderlyingType());
			// Only one-dimensional arrays of allowed element types pass.
			if (type.IsArray){ if (type.GetArrayRank() != 1) return false; return IsAllowedType(type.GetElementType());}

            return SharedMemoryUtil.AllowedTypes.Contains(type);
        }




        /// <summary>
        /// Remoting turns field access on a MarshalByRefObject proxy into calls named FieldGetter
        /// and FieldSetter.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
			var mc = msg as IMethodCallMessage;
			if (mc != null)
			{
                if(mc.MethodName == "FieldSetter")
                    return ProxySetter(mc);
                if (mc.MethodName == "FieldGetter")
                    return ProxyGetter(mc);
            }

		    // Any method call or property access on the proxy ends up here and throws.
		    throw new NotSupportedException("Only getters and setters of fields are supported now!");
        }

        private object GetValue(string fieldName)
        {
            var fieldData = this.fieldData[fieldName];

            // A nested field returns the child's transparent proxy stored in the target, not a
            // copy.
            return fieldData.isInShared ? SharedMemoryUtil.GetFromMemory(memoryType, fieldData.offset, fieldData.fieldInfo.FieldType) : fieldData.fieldInfo.GetValue(targetObject);
        }

        private void SetValue(string fieldName, object value)
        {
            var fieldData = this.fieldData[fieldName];

            if (fieldData.isInShared)
                SharedMemoryUtil.SetToMemory(memoryType, fieldData.offset, fieldData.fieldInfo.FieldType, value);
            else
            {
                // A layout object assigned to a nested field stores its fields through the nested
                // proxy, which stays in place.
                var nested = (SharedMemoryProxy)RemotingServices.GetRealProxy(fieldData.fieldInfo.GetValue(targetObject));
                // Each field of the assigned object is written through the child proxy, so nested
                // blocks within it recurse the same way.
                foreach (var nestedField in nested.fieldData.Values)
                    nested.SetValue(nestedField.fieldInfo.Name, nestedField.fieldInfo.GetValue(value));
            }
        }

        private IMessage ProxyGetter(IMethodCallMessage mc)
        {
            // InArgs[0] is the type name and InArgs[1] the field name; Args[2] is the out slot
            // that carries the value back.
            var fieldName = (string)mc.InArgs[1];
            var value = GetValue(fieldName);
            var rargs = mc.Args;
            rargs[2] = value;
            return new ReturnMessage(null, rargs, rargs.Length, mc.LogicalCallContext, mc);
        }

        private IMessage ProxySetter(IMethodCallMessage mc)
        {
            var fieldName = (string)mc.InArgs[1];
            SetValue(fieldName, mc.InArgs[2]);
            // FieldSetter has no return value, so only the arguments are echoed back.
            return new ReturnMessage(null, mc.Args, mc.ArgCount, mc.LogicalCallContext, mc);
        }

        private IMessage HandleMethodCall(IMethodCallMessage mc)
        {
            try
            {
                var rval = mc.MethodBase.Invoke(targetObject, mc.InArgs);
                return new ReturnMessage(rval, mc.Args, mc.ArgCount, mc.LogicalCallContext, mc);
            }
            catch (TargetInvocationException e)
            {
                var ex = e.InnerException;
                return new ReturnMessage(ex, mc);
            }
        }

    }
}
