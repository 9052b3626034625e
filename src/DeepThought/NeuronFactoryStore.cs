/*
 * Registry from the type names used in XML to node classes. A name registered again takes the
 * newer class; creating an unregistered type throws, except the plain "node".
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DeepThought
{
    public static class NeuronFactoryStore
    {
        static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static Dictionary<Type, string> s_names = new Dictionary<Type, string>();

        public static void add<T>(string typeName) where T : Neuron
        {
            s_types[typeName] = typeof(T);
            s_names[typeof(T)] = typeName;
        }

        public static string getTypeName(Type type)
        {
            string name;
            return s_names.TryGetValue(type, out name) ? name : type.Name;
        }

        public static Neuron create(string typeName, Neuron parent, CreationParameters parameters)
        {
            Type type;
            if (!s_types.TryGetValue(typeName, out type))
            {
                if (typeName != "node")
                    throw new Exception("Unknown neuron type: " + typeName);
                type = typeof(Neuron);
            }
            try
            {
                return (Neuron)Activator.CreateInstance(type, parent, parameters);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
