/*
 * Mirrors this neuron's subtree to a remote peer over a socket. On construction it either connects
 * to a host and sends the whole tree, or listens on the port and sends the tree to each client it
 * accepts. After that, tree changes reported through onChange are queued as text entries. Each
 * tick message flushes the queue as one message: a "[thought_change]" prefix followed by the
 * entries joined with '#'.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DeepThought;

namespace DtUplink
{
    public class UplinkNeuron : Neuron
    {
        SocketStream socketStream;
        SocketStream listenStream;

        List<string> outgoing;

        public UplinkNeuron(Neuron parent, CreationParameters parameters)
            : base(parent, parameters)
        {
            socketStream = new SocketStream();
            listenStream = new SocketStream();
            outgoing = new List<string>();

            // Makes sure a port child exists, with 4444 in the merged markup, because both the
            // connect and the listen calls below read it.
            merge("<Neuron>"
                 + "<Neuron name=\"port\" value=\"4444\" />"
                 + "</Neuron>");

            if (tryGetChild("host") != null)
            {
                try
                {
                    // Connection failures are swallowed, and sendHierarchy still runs afterwards.
                    socketStream.connect(getChild("host").getValue().getText(), (int)getChild("port").getValue().getNumber());

                }
                catch (Exception)
                {
                }

                sendHierarchy();
            }
            else
            {
                // Without a host child the neuron acts as a server; waiting clients are picked up
                // in tick.
                listenStream.listen((int)getChild("port").getValue().getNumber());
            }
        }

        void sendHierarchy()
        {
            string change = string.Empty;
            string prefix = "[thought_change]";

            change = serialize(this);

            if (change != string.Empty)
            {
                // serialize ends every entry with '#', so dropping the last character removes the
                // trailing separator before the prefix is added.
                change = prefix + change.Substring(0, change.Length - 1);
            }

            socketStream.sendMessage(change);
        }

        string serialize(Neuron neuron)
        {
            string ret = string.Empty;

            List<Neuron> children = new List<Neuron>();
            string type = string.Empty;

            // Each neuron emits a created entry and a type entry, then a value entry if it has a
            // value, then its children depth-first, so a parent always comes before its children.
            // The type entry carries the type name right after the created entry for the same
            // neuron.
            ret += ((int)ChangeType.NEURON_CREATED) + ";" + neuron.getPath() + "#";
            ret += ((int)ChangeType.NEURON_TYPE_CHANGED) + ";" + neuron.getType() + "#";

            if (neuron.getValue() != null)
            {
                type = neuron.getValue().getType();
                // A value whose type matches none of these branches adds no value entry.
                if (type == "Number")
                {
                    ret += ((int)ChangeType.NEURON_NUMBER_CHANGED) + ";" + neuron.getPath() + ";" + neuron.getValue().getNumber() + "#";
                }
                else if (type == "Text")
                {
                    ret += ((int)ChangeType.NEURON_TEXT_CHANGED) + ";" + neuron.getPath() + ";" + neuron.getValue().getText() + "#";
                }
                else if (type == "Boolean")
                {
                    ret += ((int)ChangeType.NEURON_BOOLEAN_CHANGED) + ";" + neuron.getPath() + ";" + neuron.getValue().getBoolean() + "#";
                }
                else if (type == NEURON_STRING)
                {
                    ret += ((int)ChangeType.NEURON_NEURON_CHANGED) + ";" + neuron.getPath() + ";" + neuron.getValue().getText() + "#";
                }
            }

            neuron.getChildren(children);
            for (int i = 0; i < children.Count; i++)
            {
                ret += serialize(children[i]);
            }

            return ret;
        }

        public override void onMessage(Neuron messageItem, Neuron resultItem)
        {
            base.onMessage(messageItem, resultItem);

            // Queued changes go out only when a tick message arrives, so the send rate follows the
            // tick rate.
            if (messageItem.getName() == TICK_STRING)
            {
                tick();
            }
        }

        void tick()
        {
            if (socketStream.isOpen())
            {
                processOutgoing();
                processIncoming();
            }

            if (listenStream.isOpen())
            {
                // Each accepted client replaces socketStream, closing the one before, and receives
                // the full tree, so later changes go only to the most recently accepted client.
                while (listenStream.hasClient())
                {
                    socketStream.close();
                    socketStream = listenStream.getClient();
                    sendHierarchy();
                }
            }
        }

        void processOutgoing()
        {
            string message = string.Empty;
            string prefix = "[thought_change]";
            int i;

            for (i = 0; i < outgoing.Count; i++)
            {
                message += outgoing[i] + "#";
            }
            // The queue is cleared before sending, so entries are sent at most once whatever
            // sendMessage does.
            outgoing.Clear();

            // With no queued changes, an empty string is still passed to sendMessage.
            if(message.Length != 0) {
                message = prefix + message.Substring(0, message.Length - 1);
            }

            socketStream.sendMessage(message);
        }

        void processIncoming()
        {
        }

        public override void onChange(int type, Neuron neuron)
        {
            base.onChange(type, neuron);

            if (outgoing == null)
            {
                // Object has been destroyed.
                return;
            }

            if (getRoot().tryGetNeuron(neuron.getPath()) == null)
            {
                // Not interested in changes outside of registered hierarchy.
                return;
            }

            // Each change becomes one or two entries in the form type;path or type;path;value,
            // matching the layout serialize uses.
            if (type == (int)ChangeType.NEURON_CREATED)
            {
                outgoing.Add(type + ";" + neuron.getPath());
                outgoing.Add((int)ChangeType.NEURON_TYPE_CHANGED + ";" + neuron.getType());
            }
            else if (type == (int)ChangeType.NEURON_DELETED)
            {
                outgoing.Add(type + ";" + neuron.getPath());
            }
            else if (type == (int)ChangeType.NEURON_TEXT_CHANGED)
            {
                outgoing.Add(type + ";" + neuron.getPath() + ";" + neuron.getValue().getText());
            }
            else if (type == (int)ChangeType.NEURON_NUMBER_CHANGED)
            {
                outgoing.Add(type + ";" + neuron.getPath() + ";" + neuron.getValue().getNumber());
            }
            else if (type == (int)ChangeType.NEURON_BOOLEAN_CHANGED)
            {
                outgoing.Add(type + ";" + neuron.getPath() + ";" + neuron.getValue().getBoolean());
            }
            else if (type == (int)ChangeType.NEURON_NEURON_CHANGED)
            {
                outgoing.Add(type + ";" + neuron.getPath() + ";" + neuron.getValue().getText());
            }
            else
            {
                // Any other change type throws, so a new ChangeType value needs its own branch
                // here.
                throw new Exception("Invalid change");
            }
        }
    }
}
