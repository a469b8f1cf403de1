/*
 * Builds at run time a delegate for any void event-handler type. The delegate packs the event's
 * arguments into an object array and passes that array, with a fixed invoker object, to one chosen
 * method. The invoker is bound as the hidden first argument, so the returned delegate has exactly
 * the event's own signature.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace TalmeRen.Utilities.CommandBehaviorEx
{
    public static class EventHandlerGenerator
    {

        public static Delegate CreateDelegate(Type eventHandlerType, MethodInfo methodToInvoke, object methodInvoker)
        {

            MethodInfo invokeMethod = eventHandlerType.GetMethod("Invoke");

            // Only handler types whose Invoke returns void are accepted; any other type throws
            // ApplicationException.
            if (invokeMethod.ReturnParameter.ParameterType != typeof(void))
            {

                throw new ApplicationException("Delegate has a return type. This only supprts event handlers that are void");
            }

            ParameterInfo[] invokeParameters = invokeMethod.GetParameters();

            // For EventHandler(object, EventArgs) this gives [invoker type, object, EventArgs], so
            // argument 0 is the bound invoker.
            Type[] generatedParameters = new Type[invokeParameters.Length + 1];

            generatedParameters[0] = methodInvoker.GetType();

            for (int i = 0; i < invokeParameters.Length; i++)

            {

                generatedParameters[i + 1] = invokeParameters[i].ParameterType;

            }

            DynamicMethod handler = new DynamicMethod("", null, generatedParameters, typeof(EventHandlerGenerator));

            ILGenerator eventIL = handler.GetILGenerator();

            LocalBuilder local = eventIL.DeclareLocal(typeof(object[]));

            // The array has one slot per generated parameter: slot 0 is never written and stays
            // null, and slots 1..n hold the event arguments.
            eventIL.Emit(OpCodes.Ldc_I4, invokeParameters.Length + 1);
            eventIL.Emit(OpCodes.Newarr, typeof(object));

            eventIL.Emit(OpCodes.Stloc, local);

            for (int i = 1; i < invokeParameters.Length + 1; i++)
            {
                eventIL.Emit(OpCodes.Ldloc, local);
                eventIL.Emit(OpCodes.Ldc_I4, i);
                eventIL.Emit(OpCodes.Ldarg, i);
                // Value-type arguments are boxed because an object array can only store
                // references.
                if (generatedParameters[i].IsValueType)
                {
                    eventIL.Emit(OpCodes.Box, generatedParameters[i]);
                }
                eventIL.Emit(OpCodes.Stelem_Ref);

            }

            // The stack order is array first, then invoker, so the called method receives them in
            // that order.
            eventIL.Emit(OpCodes.Ldloc, local);
            eventIL.Emit(OpCodes.Ldarg_0);
            eventIL.EmitCall(OpCodes.Call, methodToInvoke, null);
            // Pop removes the value left on the stack by the call, so the void method returns with
            // an empty stack.
            eventIL.Emit(OpCodes.Pop);
            eventIL.Emit(OpCodes.Ret);

            return handler.CreateDelegate(eventHandlerType, methodInvoker);

        }
    }
}
