/*
 * Helpers for building messages and nodes, reading values through references and turning JSON into
 * nodes. A global static class, called as Extensions.X and as extension methods; the namespaces
 * DeepThought.Extensions and DeepThought.TinyXML are declared here too, for the files that import
 * them.
 */
using System.Globalization;
using System.Text.Json;

using DeepThought;

public static class Extensions
{
    /// <summary>
    /// A detached message node; with DOWN_STRING it goes on to the whole subtree of its receiver.
    /// </summary>
    public static Neuron CreateMessage(this string name, string direction = null)
    {
        Neuron message = new Neuron(null, new CreationParameters { name = name, type = "node" });
        message.setDirection(direction);
        return message;
    }

    /// <summary>
    /// A node of the factory type, named by the string, under the parent; a null text gives no value.
    /// </summary>
    public static Neuron CreateNode(this string name, string type, Neuron parent, string text)
    {
        return NeuronFactoryStore.create(type, parent, new CreationParameters { name = name, type = type, value = text });
    }

    /// <summary>
    /// The node's value as a number, or the value of the node it references.
    /// </summary>
    public static void GetRefValue(this Neuron neuron, out float value)
    {
        value = Target(neuron).Number;
    }

    public static void GetRefValue(this Neuron neuron, out string value)
    {
        value = Target(neuron).Text;
    }

    static Neuron Target(Neuron neuron)
    {
        Value value = neuron.getValue();
        if (value != null && value.getType() == Neuron.NEURON_STRING && value.getNeuron() != null)
            return value.getNeuron();
        return neuron;
    }

    /// <summary>
    /// Parses the JSON under a new child of that name: objects become nodes with a child per member,
    /// arrays a child per item named by its index, and other values the node's value.
    /// </summary>
    public static void addJson(Neuron neuron, string name, string json)
    {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            AddJsonElement(neuron, name, document.RootElement);
        }
    }

    static void AddJsonElement(Neuron parent, string name, JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Neuron node = parent.addChild(name);
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    AddJsonElement(node, property.Name, property.Value);
                }
                break;
            case JsonValueKind.Array:
                Neuron list = parent.addChild(name);
                int index = 0;
                foreach (JsonElement item in element.EnumerateArray())
                {
                    AddJsonElement(list, (index++).ToString(CultureInfo.InvariantCulture), item);
                }
                break;
            case JsonValueKind.String:
                parent.addChild(name).Text = element.GetString();
                break;
            case JsonValueKind.Number:
                parent.addChild(name).Number = (float)element.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                parent.addChild(name).Boolean = element.GetBoolean();
                break;
            default:
                parent.addChild(name);
                break;
        }
    }
}

namespace DeepThought.Extensions
{
}

namespace DeepThought.TinyXML
{
}
