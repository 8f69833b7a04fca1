/*
 * Converts the behaviour-tree asset graph (trees, libraries, blueprints, nodes, connections,
 * parameters) and the debugger message set to and from the protocol-buffers wire format by
 * subclassing the protobuf-net TypeModel, with one static Write/Read pair per type. GetKeyImpl
 * turns a runtime type into an integer key, and Serialize and Deserialize switch on that key to
 * reach the matching pair. Inheritance is encoded by nesting: a base-level writer first emits the
 * concrete subtype as a sub-message under a field numbered 101 and up, then its own fields, and
 * the base-level reader builds the concrete object when it meets that field. Links between trees,
 * libraries, components, connections and parameters go through BclHelpers net-object calls with
 * reference tracking, so shared and cyclic links are written once and read back as the same
 * instance. Message types keep unknown fields as extension data, while asset types skip them.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using Behave.NewAssets;

namespace Behave.Debugger {
    /// <summary>
    /// Derives from TypeModel so protobuf-net calls its three overrides, GetKeyImpl, Serialize and
    /// Deserialize. Apart from the static key table it holds no state, and every Write and Read
    /// below is static, so they need no instance of their own.
    /// </summary>
    sealed class Serializer : TypeModel {
        /// <summary>
        /// Exact-type lookup behind GetKeyImpl. The thirteen node-hierarchy types, Action through
        /// Node, all share key 12, so an object of any of them is written by Write(Node) and read
        /// by Read(Node), which walk down to the concrete type through the subtype field numbers.
        /// Keys 13 to 42 name one type each and match the case labels in Serialize and Deserialize.
        /// A type not listed here, including a subclass of a listed type, gets no key.
        /// </summary>
        private static readonly Dictionary<Type, int> knownTypes = new Dictionary<Type, int> {
 {   typeof(global::Behave.NewAssets.Action), 12 },
 {   typeof(global::Behave.NewAssets.Component), 12 },
 {   typeof(global::Behave.NewAssets.OutputComponent), 12 },
 {   typeof(global::Behave.NewAssets.Parallel), 12 },
 {   typeof(global::Behave.NewAssets.PrioritySelector), 12 },
 {   typeof(global::Behave.NewAssets.Selector), 12 },
 {   typeof(global::Behave.NewAssets.Sequence), 12 },
 {   typeof(global::Behave.NewAssets.DecoratorComponent), 12 },
 {   typeof(global::Behave.NewAssets.Interrupter), 12 },
 {   typeof(global::Behave.NewAssets.Repeater), 12 },
 {   typeof(global::Behave.NewAssets.Decorator), 12 },
 {   typeof(global::Behave.NewAssets.Reference), 12 },
 {   typeof(global::Behave.NewAssets.Node), 12 },
 {   typeof(global::Behave.NewAssets.AddAgent), 13 },
 {   typeof(global::Behave.NewAssets.AddAgentTrees), 14 },
 {   typeof(global::Behave.NewAssets.AddBreakPoint), 15 },
 {   typeof(global::Behave.NewAssets.AddOverride), 16 },
 {   typeof(global::Behave.NewAssets.AddTree), 17 },
 {   typeof(global::Behave.NewAssets.AgentBlueprint), 18 },
 {   typeof(global::Behave.NewAssets.BroadcastAvailable), 19 },
 {   typeof(global::Behave.NewAssets.Connection), 20 },
 {   typeof(global::Behave.NewAssets.InitialStateEnd), 21 },
 {   typeof(global::Behave.NewAssets.Library), 22 },
 {   typeof(global::Behave.NewAssets.MessageContainer), 23 },
 {   typeof(global::Behave.NewAssets.Parameter), 24 },
 {   typeof(global::Behave.NewAssets.ParameterValue), 25 },
 {   typeof(global::Behave.NewAssets.Point), 26 },
 {   typeof(global::Behave.NewAssets.RemoveAgent), 27 },
 {   typeof(global::Behave.NewAssets.RemoveBreakPoint), 28 },
 {   typeof(global::Behave.NewAssets.RemoveOverride), 29 },
 {   typeof(global::Behave.NewAssets.RemoveTree), 30 },
 {   typeof(global::Behave.NewAssets.ResetTree), 31 },
 {   typeof(global::Behave.NewAssets.SetTreePlugged), 32 },
 {   typeof(global::Behave.NewAssets.TickTree), 33 },
 {   typeof(global::Behave.NewAssets.Tree), 34 },
 {   typeof(global::Behave.NewAssets.UpdateBreakPoint), 35 },
 {   typeof(global::Behave.NewAssets.UpdateOverride), 36 },
 {   typeof(global::Behave.NewAssets.UpdateTree), 37 },
 {   typeof(global::Behave.NewAssets.VersionContainer), 38 },
 {   typeof(global::Behave.NewAssets.ComponentCompletionType), 39 },
 {   typeof(global::Behave.NewAssets.ChildCompletionType), 40 },
 {   typeof(global::Behave.NewAssets.MessageType), 41 },
 {   typeof(global::Behave.NewAssets.ParameterType), 42 }
        };
        /// <summary>
        /// Writes an Action's own fields once Write(Component) has opened the field-103 sub-message
        /// for it: name as field 1, string parameter as field 2, float parameter as field 3 in
        /// fixed 32-bit form. A null string or a float equal to 0f is left out, so reading it back
        /// keeps whatever the constructor set.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Action instance, ProtoWriter writer) {
            // Action has no subtype field number, so an instance of a class derived from Action
            // would lose its extra state; the exact-type test throws instead of writing it as a
            // plain Action.
            if (instance.GetType() != typeof(global::Behave.NewAssets.Action))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Action), instance.GetType());
            {
                string value = instance.m_Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                string value = instance.m_StringParameter;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                float value = instance.m_FloatParameter;
                // Since -0f == 0f is true, negative zero is also left out and reads back as the
                // constructor's value; NaN compares unequal to 0f and is written. Example: 2.5f
                // gives a field-3 header with wire type Fixed32 followed by four bytes.
                if (value != 0f) {
                    ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(value, writer);
                }
            }
        }
        /// <summary>
        /// Loops over field headers until ReadFieldHeader returns 0 at the end of the sub-message.
        /// The instance may arrive null when Read(Component) meets field 103 with no object yet, or
        /// already built when Read(Component) has swapped in a fresh Action; whichever field
        /// arrives first creates it if needed. The check after the loop makes an empty sub-message
        /// still yield a new Action.
        /// </summary>
        private static global::Behave.NewAssets.Action Read(global::Behave.NewAssets.Action instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        // NoteObject runs straight after construction and before any field is
                        // stored, so a net-object reference id the reader is resolving is tied to
                        // this object; a later reference to the same component in the stream then
                        // resolves to this instance rather than to a second copy.
                        if (instance == null) { instance = new global::Behave.NewAssets.Action(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            // A null string leaves the existing name in place, so an absent value
                            // cannot clear a name set earlier.
                            if (value != null) { instance.m_Name = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Action(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_StringParameter = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.Action(); ProtoReader.NoteObject(instance, reader); }
                        // The read value overwrites the field outright; when field 3 appears more
                        // than once, the last one wins.
                        instance.m_FloatParameter = reader.ReadSingle();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Action(); ProtoReader.NoteObject(instance, reader); }
                        // Unknown fields are skipped and dropped, unlike the message types further
                        // down, which keep them as extension data.
                        reader.SkipField();
                        continue;
                }
            }
            // An Action sub-message with no fields still produces an object, because its type is
            // carried by the enclosing field number 103 rather than by any field inside.
            if (instance == null) { instance = new global::Behave.NewAssets.Action(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the concrete subtype first, as a nested message under 101 for OutputComponent,
        /// 102 for Reference or 103 for Action, and then the Component-level fields 1 to 7. The
        /// order is required: Read(Component) throws on a base field when it has no instance yet,
        /// and an instance only appears once a subtype field has been read. Example, for a Repeater
        /// reached through Write(Node): Node{101: Component{101: OutputComponent{102:
        /// DecoratorComponent{102: Repeater{}, 1: control}, 1: outputs}, 1..7}, 1: position}.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Component instance, ProtoWriter writer) {
            if (instance is global::Behave.NewAssets.OutputComponent) {
                ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
                // The token is started with null rather than the instance because the nested
                // message describes this same object; handing the writer the instance it is
                // already inside would look to it like re-entering that object.
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.OutputComponent)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.Reference) {
                ProtoWriter.WriteFieldHeader(102, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Reference)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.Action) {
                ProtoWriter.WriteFieldHeader(103, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Action)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance.GetType() != typeof(global::Behave.NewAssets.Component)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Component), instance.GetType());
            }
            {
                // The tree is written as a net object with AsReference under key 34: its body goes
                // out the first time the writer meets that Tree and later occurrences carry only
                // its id, which lets a component point back at the tree that lists it without
                // endless recursion.
                global::Behave.NewAssets.Tree value = instance.m_Tree;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 34, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                // The input connection goes under key 20 by reference. A Connection in turn links
                // back to components through its from and to fields, so the
                // Component-to-Connection-to-Component cycle is broken by reference ids rather
                // than repeated bodies.
                global::Behave.NewAssets.Connection value = instance.m_Input;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 20, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                bool value = instance.m_Invert;
                // Flags are written only when true; an absent field on read leaves the
                // constructor's value, so a default of true in the constructor could not be turned
                // off through this field.
                if (value) {
                    ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(value, writer);
                }
            }
            {
                bool value = instance.m_Instant;
                if (value) {
                    ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(value, writer);
                }
            }
            {
                // Context and comment strings follow the usual rule: null is left out and an empty
                // string is written as a zero-length field, so the two read back differently.
                string value = instance.m_Context;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                string value = instance.m_Comment;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                // Each Parameter is a separate field-7 entry written by reference under key 24. A
                // null list and an empty list both write nothing, so on read the two cannot be
                // told apart and the field keeps whatever the constructor assigned.
                List<global::Behave.NewAssets.Parameter> list = instance.m_Parameters;
                if (list != null) {
                    foreach (global::Behave.NewAssets.Parameter item in list) {
                        ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                        BclHelpers.WriteNetObject(item, writer, 24, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
        }
        /// <summary>
        /// This level never constructs a Component: ThrowCannotCreateInstance is raised whenever a
        /// base field or the end of the message is reached with no instance. An instance comes
        /// either from the caller, as when Read(Node) has already built one, or from the subtype
        /// branches 101 to 103, which return the concrete object built by the deeper reader.
        /// </summary>
        private static global::Behave.NewAssets.Component Read(global::Behave.NewAssets.Component instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        {
                            // The current tree is passed to ReadNetObject so the library can fill
                            // it in; with AsReference, an id already seen returns the instance
                            // recorded earlier by NoteObject, so all components of one tree end up
                            // sharing the same Tree object.
                            global::Behave.NewAssets.Tree value = (global::Behave.NewAssets.Tree)BclHelpers.ReadNetObject(instance.m_Tree, reader, 34, typeof(global::Behave.NewAssets.Tree), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Tree = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        {
                            // Connections are resolved the same way by key 20; a null result
                            // leaves any existing input untouched.
                            global::Behave.NewAssets.Connection value = (global::Behave.NewAssets.Connection)BclHelpers.ReadNetObject(instance.m_Input, reader, 20, typeof(global::Behave.NewAssets.Connection), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Input = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        // The read replaces the flag outright, whether true or false, so an
                        // explicit false on the wire does clear a true left by the constructor.
                        instance.m_Invert = reader.ReadBoolean();
                        continue;
                    case 4:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        instance.m_Instant = reader.ReadBoolean();
                        continue;
                    case 5:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Context = value; }
                        }
                        continue;
                    case 6:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Comment = value; }
                        }
                        continue;
                    case 7:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        {
                            // New entries are appended to an existing list instead of replacing
                            // it. Example: a list already holding one Parameter plus two field-7
                            // entries on the wire ends up with three. A list is assigned back only
                            // when it was newly created here, so an existing list keeps its
                            // identity.
                            List<global::Behave.NewAssets.Parameter> list = instance.m_Parameters, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.Parameter>();
                            // The field number is captured before the loop so TryReadFieldHeader
                            // can consume the next header only when it carries the same number; a
                            // run of consecutive field-7 entries is read in one pass and the first
                            // different header is left for the outer loop.
                            int fieldNumber = reader.FieldNumber;
                            do {
                                // Each element starts from null, so ReadNetObject either builds a
                                // new Parameter or returns one already recorded under the same
                                // reference id.
                                list.Add((global::Behave.NewAssets.Parameter)BclHelpers.ReadNetObject(null, reader, 24, typeof(global::Behave.NewAssets.Parameter), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_Parameters = list;
                        }
                        continue;
                    case 101:
                        // An existing instance that is not an OutputComponent cannot be changed
                        // into one, because OutputComponent is never constructed at this level.
                        // When instance is still null, it passes down as null and the
                        // OutputComponent reader's own subtype field builds the concrete object.
                        if (instance != null && !(instance is global::Behave.NewAssets.OutputComponent)) {
                            TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.OutputComponent));
                            instance = (global::Behave.NewAssets.Component)ProtoReader.Merge(reader, instance, null);
                        }
                        {
                            // The sub-item token must be ended after the nested read so the reader
                            // returns to this message's boundary before the next header is read.
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.OutputComponent sub = Read((global::Behave.NewAssets.OutputComponent)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            // The nested reader may return a different object than it was given,
                            // so instance takes its result; Component fields that follow in the
                            // stream then land on the concrete object.
                            instance = sub;
                        }
                        continue;
                    case 102:
                        // When another Component subtype already exists, a new Reference is built
                        // and recorded with NoteObject, and Merge carries the state already read
                        // on the old object over to it, so fields seen earlier are not lost when
                        // the concrete type turns out different.
                        if (instance != null && !(instance is global::Behave.NewAssets.Reference)) {
                            global::Behave.NewAssets.Reference created = new global::Behave.NewAssets.Reference();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.Component)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Reference sub = Read((global::Behave.NewAssets.Reference)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 103:
                        // Same swap as for Reference, here building an Action from whatever object
                        // the earlier fields were read into.
                        if (instance != null && !(instance is global::Behave.NewAssets.Action)) {
                            global::Behave.NewAssets.Action created = new global::Behave.NewAssets.Action();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.Component)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Action sub = Read((global::Behave.NewAssets.Action)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    default:
                        // An unknown field is skipped, but it still needs an instance first, so an
                        // unknown field arriving before any subtype field throws.
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                        reader.SkipField();
                        continue;
                }
            }
            // Reaching the end with no instance means the message held neither a subtype field nor
            // a caller-supplied object, which this level cannot satisfy since it never constructs
            // a Component.
            if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
            return instance;
        }
        /// <summary>
        /// Entry point for every node-hierarchy object serialized through key 12, including
        /// components listed in trees and linked from connections and parameters. It runs the
        /// pre-serialization hooks, writes the Component sub-message under field 101 and the
        /// position under field 1, then runs the post-serialization hooks.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Node instance, ProtoWriter writer) {
            {
                // For an OutputComponent the pre hook is called twice, once through the
                // Component-typed reference and then through the OutputComponent-typed one. The
                // hooks run before anything is written, so whatever state they prepare is in place
                // for the writes below.
                global::Behave.NewAssets.Component component = instance as global::Behave.NewAssets.Component;
                if (component != null) {
                    component.OnPreSerialization();
                    global::Behave.NewAssets.OutputComponent output = component as global::Behave.NewAssets.OutputComponent;
                    if (output != null) {
                        output.OnPreSerialization();
                    }
                }
            }
            // Field 101 at this level means Component, and it goes out before the position;
            // Read(Node) throws on a position field while it has no instance, and the instance
            // only comes from this sub-message.
            if (instance is global::Behave.NewAssets.Component) {
                ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Component)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance.GetType() != typeof(global::Behave.NewAssets.Node)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Node), instance.GetType());
            }
            {
                global::Behave.NewAssets.Point value = instance.m_Position;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    // Unlike the inheritance sub-messages, the Point is a separate object, so it
                    // is passed to StartSubItem itself.
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                // Post hooks mirror the pre hooks in the same Component-then-OutputComponent
                // order. They follow every write in this method, so an exception thrown while
                // writing skips them.
                global::Behave.NewAssets.Component component = instance as global::Behave.NewAssets.Component;
                if (component != null) {
                    component.OnPostSerialisation();
                    global::Behave.NewAssets.OutputComponent output = component as global::Behave.NewAssets.OutputComponent;
                    if (output != null) {
                        output.OnPostSerialisation();
                    }
                }
            }
        }
        /// <summary>
        /// Top-level reader for key 12. Field 101 leads into Read(Component), which returns the
        /// concrete object; field 1 reads the position, merging into any existing Point. Once the
        /// loop ends, the deserialized hooks run on the object, Component-typed first and then
        /// OutputComponent-typed.
        /// </summary>
        private static global::Behave.NewAssets.Node Read(global::Behave.NewAssets.Node instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        // A position field arriving while no instance exists throws, which is why
                        // Write(Node) emits field 101 ahead of field 1.
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Node));
                        {
                            global::Behave.NewAssets.Point value = instance.m_Position;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            // Read(Point) receives the current position and fills it in, or
                            // creates one when it is null, so an existing Point object is reused.
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.m_Position = value; }
                        }
                        continue;
                    case 101:
                        // An existing instance that is not a Component cannot be converted here,
                        // since Component is never constructed at this level.
                        if (instance != null && !(instance is global::Behave.NewAssets.Component)) {
                            TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Component));
                            instance = (global::Behave.NewAssets.Node)ProtoReader.Merge(reader, instance, null);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Component sub = Read((global::Behave.NewAssets.Component)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            // From here on instance is the concrete object built deep inside the
                            // subtype chain, for example a Repeater returned through Component,
                            // OutputComponent and DecoratorComponent.
                            instance = sub;
                        }
                        continue;
                    default:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Node));
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.Node));
            {
                // Hooks run only after the whole Node message has been consumed, so every field of
                // this object is in place; objects reached through references inside it have
                // already run their own hooks if their bodies were read during the loop.
                global::Behave.NewAssets.Component loaded = instance as global::Behave.NewAssets.Component;
                if (loaded != null) {
                    loaded.OnDeserialized();
                    global::Behave.NewAssets.OutputComponent loadedOutput = loaded as global::Behave.NewAssets.OutputComponent;
                    if (loadedOutput != null) {
                        loadedOutput.OnDeserialized();
                    }
                }
            }
            return instance;
        }
        /// <summary>
        /// Writes the concrete subtype under a field local to this level: 101 Decorator, 102
        /// DecoratorComponent, 103 Sequence, 104 Selector, 105 PrioritySelector, 106 Parallel. Then
        /// come the output connections as field 1. These numbers reuse those of Write(Component)
        /// and Write(Node), because each level is a separate nested message with its own numbering.
        /// </summary>
        private static void Write(global::Behave.NewAssets.OutputComponent instance, ProtoWriter writer) {
            if (instance is global::Behave.NewAssets.Decorator) {
                ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Decorator)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.DecoratorComponent) {
                ProtoWriter.WriteFieldHeader(102, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.DecoratorComponent)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.Sequence) {
                ProtoWriter.WriteFieldHeader(103, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Sequence)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.Selector) {
                ProtoWriter.WriteFieldHeader(104, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Selector)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.PrioritySelector) {
                ProtoWriter.WriteFieldHeader(105, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.PrioritySelector)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.Parallel) {
                ProtoWriter.WriteFieldHeader(106, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Parallel)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance.GetType() != typeof(global::Behave.NewAssets.OutputComponent)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.OutputComponent), instance.GetType());
            }
            {
                // Each output connection is its own field-1 entry, written by reference under key
                // 20, so a connection already written elsewhere, for example as a component's
                // input, is sent again only as an id.
                List<global::Behave.NewAssets.Connection> list = instance.m_Output;
                if (list != null) {
                    foreach (global::Behave.NewAssets.Connection item in list) {
                        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                        BclHelpers.WriteNetObject(item, writer, 20, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
        }
        /// <summary>
        /// Same dispatch pattern as Read(Component): base field 1 needs an existing instance,
        /// subtype fields 101 to 106 produce the concrete object, and the result of each nested
        /// read replaces instance.
        /// </summary>
        private static global::Behave.NewAssets.OutputComponent Read(global::Behave.NewAssets.OutputComponent instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.OutputComponent));
                        {
                            // Connections are appended to an existing output list; a run of
                            // consecutive field-1 entries is read in one pass and a newly created
                            // list is assigned back only when none existed.
                            List<global::Behave.NewAssets.Connection> list = instance.m_Output, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.Connection>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                list.Add((global::Behave.NewAssets.Connection)BclHelpers.ReadNetObject(null, reader, 20, typeof(global::Behave.NewAssets.Connection), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_Output = list;
                        }
                        continue;
                    case 101:
                        // A different existing subtype is replaced by a new Decorator, recorded
                        // with NoteObject, and Merge copies across what had been read so far.
                        if (instance != null && !(instance is global::Behave.NewAssets.Decorator)) {
                            global::Behave.NewAssets.Decorator created = new global::Behave.NewAssets.Decorator();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.OutputComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Decorator sub = Read((global::Behave.NewAssets.Decorator)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 102:
                        // DecoratorComponent is not constructed at this level, so only an object
                        // that is already a DecoratorComponent, or null, may continue into its
                        // reader.
                        if (instance != null && !(instance is global::Behave.NewAssets.DecoratorComponent)) {
                            TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.DecoratorComponent));
                            instance = (global::Behave.NewAssets.OutputComponent)ProtoReader.Merge(reader, instance, null);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.DecoratorComponent sub = Read((global::Behave.NewAssets.DecoratorComponent)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 103:
                        if (instance != null && !(instance is global::Behave.NewAssets.Sequence)) {
                            // Sequence is swapped in the same way as the other constructible
                            // subtypes.
                            global::Behave.NewAssets.Sequence created = new global::Behave.NewAssets.Sequence();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.OutputComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Sequence sub = Read((global::Behave.NewAssets.Sequence)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 104:
                        if (instance != null && !(instance is global::Behave.NewAssets.Selector)) {
                            // Same swap for Selector.
                            global::Behave.NewAssets.Selector created = new global::Behave.NewAssets.Selector();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.OutputComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Selector sub = Read((global::Behave.NewAssets.Selector)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 105:
                        if (instance != null && !(instance is global::Behave.NewAssets.PrioritySelector)) {
                            // Same swap for PrioritySelector.
                            global::Behave.NewAssets.PrioritySelector created = new global::Behave.NewAssets.PrioritySelector();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.OutputComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.PrioritySelector sub = Read((global::Behave.NewAssets.PrioritySelector)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 106:
                        if (instance != null && !(instance is global::Behave.NewAssets.Parallel)) {
                            // Same swap for Parallel.
                            global::Behave.NewAssets.Parallel created = new global::Behave.NewAssets.Parallel();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.OutputComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Parallel sub = Read((global::Behave.NewAssets.Parallel)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    default:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.OutputComponent));
                        reader.SkipField();
                        continue;
                }
            }
            // As in Read(Component), ending with no instance throws because this level never
            // builds an OutputComponent itself.
            if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.OutputComponent));
            return instance;
        }
        /// <summary>
        /// Writes the two completion settings as varint enum fields 1 and 2. Each is left out when
        /// it equals the enum's default value, and otherwise mapped to a fixed wire number: One to
        /// 1 and All to 2; Success to 0, Failure to 1 and SuccessOrFailure to 2.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Parallel instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Parallel))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Parallel), instance.GetType());
            {
                global::Behave.NewAssets.ComponentCompletionType value = instance.m_ComponentCompletion;
                // Because of this default test, the wire number paired with the default member may
                // never be written here, and an absent field reads back as the constructor's value
                // rather than as the default.
                if (value != default(global::Behave.NewAssets.ComponentCompletionType)) {
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                    switch (value) {
                        case global::Behave.NewAssets.ComponentCompletionType.One:
                            ProtoWriter.WriteInt32(1, writer);
                            break;
                        case global::Behave.NewAssets.ComponentCompletionType.All:
                            ProtoWriter.WriteInt32(2, writer);
                            break;
                        default:
                            // A value outside the named members, such as one made by casting an
                            // integer, has no wire number and throws instead of writing a number
                            // the reader would reject.
                            ProtoWriter.ThrowEnumException(writer, value);
                            break;
                    }
                }
            }
            {
                global::Behave.NewAssets.ChildCompletionType value = instance.m_ChildCompletion;
                if (value != default(global::Behave.NewAssets.ChildCompletionType)) {
                    ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                    switch (value) {
                        case global::Behave.NewAssets.ChildCompletionType.Success:
                            ProtoWriter.WriteInt32(0, writer);
                            break;
                        case global::Behave.NewAssets.ChildCompletionType.Failure:
                            ProtoWriter.WriteInt32(1, writer);
                            break;
                        case global::Behave.NewAssets.ChildCompletionType.SuccessOrFailure:
                            ProtoWriter.WriteInt32(2, writer);
                            break;
                        default:
                            ProtoWriter.ThrowEnumException(writer, value);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Decodes the two completion fields using the same mapping as the writer. For the
        /// component setting only wire values 1 and 2 are accepted, so a 0 throws; for the child
        /// setting 0, 1 and 2 are accepted.
        /// </summary>
        private static global::Behave.NewAssets.Parallel Read(global::Behave.NewAssets.Parallel instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parallel(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // The local starts at the default but is overwritten by every accepted
                            // case; the default branch throws, so an unmapped number never reaches
                            // the object.
                            global::Behave.NewAssets.ComponentCompletionType value = default(global::Behave.NewAssets.ComponentCompletionType);
                            int raw = reader.ReadInt32();
                            switch (raw) {
                                case 1:
                                    value = global::Behave.NewAssets.ComponentCompletionType.One;
                                    break;
                                case 2:
                                    value = global::Behave.NewAssets.ComponentCompletionType.All;
                                    break;
                                default:
                                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.ComponentCompletionType), raw);
                                    break;
                            }
                            instance.m_ComponentCompletion = value;
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parallel(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // Example: wire value 2 becomes SuccessOrFailure; wire value 3 throws.
                            global::Behave.NewAssets.ChildCompletionType value = default(global::Behave.NewAssets.ChildCompletionType);
                            int raw = reader.ReadInt32();
                            switch (raw) {
                                case 0:
                                    value = global::Behave.NewAssets.ChildCompletionType.Success;
                                    break;
                                case 1:
                                    value = global::Behave.NewAssets.ChildCompletionType.Failure;
                                    break;
                                case 2:
                                    value = global::Behave.NewAssets.ChildCompletionType.SuccessOrFailure;
                                    break;
                                default:
                                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.ChildCompletionType), raw);
                                    break;
                            }
                            instance.m_ChildCompletion = value;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parallel(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Parallel(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes each output name as its own field-1 string; a null list writes nothing.
        /// </summary>
        private static void Write(global::Behave.NewAssets.PrioritySelector instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.PrioritySelector))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.PrioritySelector), instance.GetType());
            {
                List<string> list = instance.m_OutputNames;
                if (list != null) {
                    foreach (string item in list) {
                        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                        ProtoWriter.WriteString(item, writer);
                    }
                }
            }
        }
        private static global::Behave.NewAssets.PrioritySelector Read(global::Behave.NewAssets.PrioritySelector instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.PrioritySelector(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // Names are appended to an existing list, so reading into an object
                            // whose constructor filled the list adds to it rather than replacing
                            // its entries.
                            List<string> list = instance.m_OutputNames, original = list;
                            if (list == null) list = new List<string>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                list.Add(reader.ReadString());
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_OutputNames = list;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.PrioritySelector(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.PrioritySelector(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Selector carries no fields of its own; its identity lies in the enclosing field number
        /// 104, so the body is empty and this method only enforces the exact type.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Selector instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Selector))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Selector), instance.GetType());
        }
        /// <summary>
        /// Any field found inside is discarded; the loop still creates the Selector first, and an
        /// empty body yields one through the check after the loop.
        /// </summary>
        private static global::Behave.NewAssets.Selector Read(global::Behave.NewAssets.Selector instance, ProtoReader reader) {
            while (reader.ReadFieldHeader() > 0) {
                if (instance == null) { instance = new global::Behave.NewAssets.Selector(); ProtoReader.NoteObject(instance, reader); }
                reader.SkipField();
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Selector(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Sequence, like Selector, is identified by the enclosing field number (103) alone.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Sequence instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Sequence))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Sequence), instance.GetType());
        }
        /// <summary>
        /// Fields inside a Sequence body are skipped; the object is created either way.
        /// </summary>
        private static global::Behave.NewAssets.Sequence Read(global::Behave.NewAssets.Sequence instance, ProtoReader reader) {
            while (reader.ReadFieldHeader() > 0) {
                if (instance == null) { instance = new global::Behave.NewAssets.Sequence(); ProtoReader.NoteObject(instance, reader); }
                reader.SkipField();
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Sequence(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the subtype under 101 for Interrupter or 102 for Repeater, then the control
        /// connection as field 1 by reference under key 20.
        /// </summary>
        private static void Write(global::Behave.NewAssets.DecoratorComponent instance, ProtoWriter writer) {
            if (instance is global::Behave.NewAssets.Interrupter) {
                ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Interrupter)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance is global::Behave.NewAssets.Repeater) {
                ProtoWriter.WriteFieldHeader(102, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                Write((global::Behave.NewAssets.Repeater)instance, writer);
                ProtoWriter.EndSubItem(token, writer);
            } else if (instance.GetType() != typeof(global::Behave.NewAssets.DecoratorComponent)) {
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.DecoratorComponent), instance.GetType());
            }
            {
                global::Behave.NewAssets.Connection value = instance.m_Control;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 20, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
        }
        /// <summary>
        /// Follows the pattern of the other non-constructed levels: the control field needs an
        /// existing instance, and the subtype fields build the concrete object and replace instance
        /// with it.
        /// </summary>
        private static global::Behave.NewAssets.DecoratorComponent Read(global::Behave.NewAssets.DecoratorComponent instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.DecoratorComponent));
                        {
                            // The current control connection is handed in so a reference id can be
                            // resolved or its body merged into it; a null result keeps the old
                            // value.
                            global::Behave.NewAssets.Connection value = (global::Behave.NewAssets.Connection)BclHelpers.ReadNetObject(instance.m_Control, reader, 20, typeof(global::Behave.NewAssets.Connection), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Control = value; }
                        }
                        continue;
                    case 101:
                        // A different existing object is replaced by a new Interrupter, and Merge
                        // moves the state read so far onto it.
                        if (instance != null && !(instance is global::Behave.NewAssets.Interrupter)) {
                            global::Behave.NewAssets.Interrupter created = new global::Behave.NewAssets.Interrupter();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.DecoratorComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Interrupter sub = Read((global::Behave.NewAssets.Interrupter)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    case 102:
                        // Same swap for Repeater.
                        if (instance != null && !(instance is global::Behave.NewAssets.Repeater)) {
                            global::Behave.NewAssets.Repeater created = new global::Behave.NewAssets.Repeater();
                            ProtoReader.NoteObject(created, reader);
                            instance = (global::Behave.NewAssets.DecoratorComponent)ProtoReader.Merge(reader, instance, created);
                        }
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            global::Behave.NewAssets.Repeater sub = Read((global::Behave.NewAssets.Repeater)instance, reader);
                            ProtoReader.EndSubItem(token, reader);
                            instance = sub;
                        }
                        continue;
                    default:
                        if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.DecoratorComponent));
                        reader.SkipField();
                        continue;
                }
            }
            // An empty DecoratorComponent message with no caller object throws, since only
            // Interrupter and Repeater are built.
            if (instance == null) TypeModel.ThrowCannotCreateInstance(typeof(global::Behave.NewAssets.DecoratorComponent));
            return instance;
        }
        /// <summary>
        /// Interrupter carries no fields; the enclosing field 101 inside a DecoratorComponent
        /// message marks it.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Interrupter instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Interrupter))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Interrupter), instance.GetType());
        }
        /// <summary>
        /// Any fields inside an Interrupter body are skipped.
        /// </summary>
        private static global::Behave.NewAssets.Interrupter Read(global::Behave.NewAssets.Interrupter instance, ProtoReader reader) {
            while (reader.ReadFieldHeader() > 0) {
                if (instance == null) { instance = new global::Behave.NewAssets.Interrupter(); ProtoReader.NoteObject(instance, reader); }
                reader.SkipField();
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Interrupter(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Repeater likewise has no fields; field 102 inside a DecoratorComponent message marks it.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Repeater instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Repeater))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Repeater), instance.GetType());
        }
        /// <summary>
        /// Any fields inside a Repeater body are skipped; an empty body still produces the object.
        /// </summary>
        private static global::Behave.NewAssets.Repeater Read(global::Behave.NewAssets.Repeater instance, ProtoReader reader) {
            while (reader.ReadFieldHeader() > 0) {
                if (instance == null) { instance = new global::Behave.NewAssets.Repeater(); ProtoReader.NoteObject(instance, reader); }
                reader.SkipField();
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Repeater(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Uses the same three field numbers and encodings as Write(Action): name 1, string
        /// parameter 2, float parameter 3; nulls and 0f are left out.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Decorator instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Decorator))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Decorator), instance.GetType());
            {
                string value = instance.m_Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                string value = instance.m_StringParameter;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                float value = instance.m_FloatParameter;
                if (value != 0f) {
                    ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(value, writer);
                }
            }
        }
        /// <summary>
        /// Mirrors Read(Action): the first field creates and records the Decorator, unknown fields
        /// are skipped, and an empty body still yields an object.
        /// </summary>
        private static global::Behave.NewAssets.Decorator Read(global::Behave.NewAssets.Decorator instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Decorator(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Name = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Decorator(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_StringParameter = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.Decorator(); ProtoReader.NoteObject(instance, reader); }
                        // The last field-3 entry wins if it appears more than once.
                        instance.m_FloatParameter = reader.ReadSingle();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Decorator(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Decorator(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the target tree by reference under key 34 and each parameter value as a field-2
        /// entry by reference under key 25.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Reference instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Reference))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Reference), instance.GetType());
            {
                global::Behave.NewAssets.Tree value = instance.m_Target;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 34, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                List<global::Behave.NewAssets.ParameterValue> list = instance.m_ParameterValues;
                if (list != null) {
                    foreach (global::Behave.NewAssets.ParameterValue item in list) {
                        ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                        BclHelpers.WriteNetObject(item, writer, 25, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the target and parameter values; a Reference is created here when none was
        /// supplied, since this level is constructible.
        /// </summary>
        private static global::Behave.NewAssets.Reference Read(global::Behave.NewAssets.Reference instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Reference(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // The target resolves through the reference table, so a Reference
                            // pointing at a tree already read, or at the tree that contains it,
                            // gets that same Tree instance.
                            global::Behave.NewAssets.Tree value = (global::Behave.NewAssets.Tree)BclHelpers.ReadNetObject(instance.m_Target, reader, 34, typeof(global::Behave.NewAssets.Tree), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Target = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Reference(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // Parameter values are appended to an existing list; a new list is
                            // assigned only when none existed.
                            List<global::Behave.NewAssets.ParameterValue> list = instance.m_ParameterValues, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.ParameterValue>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                list.Add((global::Behave.NewAssets.ParameterValue)BclHelpers.ReadNetObject(null, reader, 25, typeof(global::Behave.NewAssets.ParameterValue), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_ParameterValues = list;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Reference(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Reference(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// The ID is written even when it is 0, unlike the asset types' numeric fields, so a
        /// receiver can tell an explicit 0 from a missing one. A null name is left out.
        /// AppendExtensionData then writes back any unknown fields captured when the object was
        /// read, so a message passed through this model keeps fields it does not recognise.
        /// </summary>
        private static void Write(global::Behave.NewAssets.AddAgent instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.AddAgent))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.AddAgent), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                string value = instance.Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Known fields 1 and 2 are decoded; any other field is stored on the instance as extension
        /// data instead of being skipped, which is what the writer appends on the way back out.
        /// </summary>
        private static global::Behave.NewAssets.AddAgent Read(global::Behave.NewAssets.AddAgent instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddAgent(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddAgent(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.Name = value; }
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddAgent(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.AddAgent(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// The tree IDs are written unpacked, one field-2 header per element, and the ID is written
        /// even when 0.
        /// </summary>
        private static void Write(global::Behave.NewAssets.AddAgentTrees instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.AddAgentTrees))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.AddAgentTrees), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                int[] values = instance.TreeIDs;
                if (values != null) {
                    for (int index = 0; index < values.Length; index++) {
                        int item = values[index];
                        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                        ProtoWriter.WriteInt32(item, writer);
                    }
                }
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the agent ID and tree IDs, appending the IDs to any array already on the object;
        /// unknown fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.AddAgentTrees Read(global::Behave.NewAssets.AddAgentTrees instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddAgentTrees(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddAgentTrees(); ProtoReader.NoteObject(instance, reader); }
                        {
                            int[] existing = instance.TreeIDs, combined;
                            List<int> values = new List<int>();
                            // Wire type String on a repeated integer field means a packed block:
                            // one length-delimited field holding consecutive varints. HasSubValue
                            // keeps returning true until that block's length is consumed. Both
                            // packed and unpacked forms are accepted, although the writer only
                            // produces the unpacked form.
                            if (reader.WireType == WireType.String) {
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                while (ProtoReader.HasSubValue(WireType.Variant, reader)) {
                                    values.Add(reader.ReadInt32());
                                }
                                ProtoReader.EndSubItem(token, reader);
                            } else {
                                // Unpacked form: consecutive field-2 headers are consumed by
                                // TryReadFieldHeader until a different field number appears.
                                int fieldNumber = reader.FieldNumber;
                                do {
                                    values.Add(reader.ReadInt32());
                                } while (reader.TryReadFieldHeader(fieldNumber));
                            }
                            // Arrays cannot grow, so a new array of the combined length is built
                            // with the old entries first. Example: existing [3] plus incoming [5,
                            // 8] gives length 1 + 2 = 3 and [3, 5, 8]; a null array counts as
                            // length 0.
                            int existingLength = existing == null ? 0 : existing.Length;
                            combined = new int[existingLength + values.Count];
                            if (existingLength != 0) existing.CopyTo(combined, 0);
                            values.CopyTo(combined, existingLength);
                            instance.TreeIDs = combined;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddAgentTrees(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.AddAgentTrees(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Both IDs are written even when 0, then any captured extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.AddBreakPoint instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.AddBreakPoint))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.AddBreakPoint), instance.GetType());
            {
                int value = instance.TreeID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                int value = instance.ComponentID;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the two IDs; a repeated field overwrites, and unknown fields become extension
        /// data.
        /// </summary>
        private static global::Behave.NewAssets.AddBreakPoint Read(global::Behave.NewAssets.AddBreakPoint instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.TreeID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.ComponentID = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.AddBreakPoint(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// TreeID, Value and Enabled are written even at 0 or false, so the receiver always sees
        /// them; Name is left out when null.
        /// </summary>
        private static void Write(global::Behave.NewAssets.AddOverride instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.AddOverride))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.AddOverride), instance.GetType());
            {
                int value = instance.TreeID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                string value = instance.Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                int value = instance.Value;
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                bool value = instance.Enabled;
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the four override fields, creating the object on the first field; unknown fields
        /// become extension data.
        /// </summary>
        private static global::Behave.NewAssets.AddOverride Read(global::Behave.NewAssets.AddOverride instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.TreeID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddOverride(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.Name = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.Value = reader.ReadInt32();
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.Enabled = reader.ReadBoolean();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddOverride(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.AddOverride(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the ID (even when 0), the name, the asset bytes and the library action names,
        /// then any extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.AddTree instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.AddTree))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.AddTree), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                string value = instance.Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                // The bytes are written as one length-delimited field; null is left out, while an
                // empty array is written with length 0.
                byte[] value = instance.AssetData;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                    ProtoWriter.WriteBytes(value, writer);
                }
            }
            {
                string[] values = instance.LibraryActionNames;
                if (values != null) {
                    for (int index = 0; index < values.Length; index++) {
                        string item = values[index];
                        // Null names are skipped, so the array reads back shorter: ["a", null,
                        // "b"] is written as two entries and reads back as ["a", "b"].
                        if (item != null) {
                            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                            ProtoWriter.WriteString(item, writer);
                        }
                    }
                }
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the tree message; asset bytes and action names are appended to whatever the object
        /// already holds, and unknown fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.AddTree Read(global::Behave.NewAssets.AddTree instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddTree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.Name = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddTree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // AppendBytes adds the field's bytes to the end of the existing array,
                            // so repeated field-3 chunks are joined rather than replaced; a fresh
                            // object starts from null and gets just this chunk.
                            byte[] value = ProtoReader.AppendBytes(instance.AssetData, reader);
                            if (value != null) { instance.AssetData = value; }
                        }
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddTree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // Only the unpacked form is read here; each run of consecutive field-4
                            // entries is appended after the existing names, as in the tree-ID
                            // example above.
                            string[] existing = instance.LibraryActionNames, combined;
                            List<string> values = new List<string>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                values.Add(reader.ReadString());
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            int existingLength = existing == null ? 0 : existing.Length;
                            combined = new string[existingLength + values.Count];
                            if (existingLength != 0) existing.CopyTo(combined, 0);
                            values.CopyTo(combined, existingLength);
                            instance.LibraryActionNames = combined;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.AddTree(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.AddTree(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the name, the base class name and each supported tree as a field-3 entry by
        /// reference under key 34, so a tree shared with the library or another blueprint is sent
        /// once.
        /// </summary>
        private static void Write(global::Behave.NewAssets.AgentBlueprint instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.AgentBlueprint))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.AgentBlueprint), instance.GetType());
            {
                string value = instance.m_Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                string value = instance.m_BaseClass;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                List<global::Behave.NewAssets.Tree> list = instance.m_SupportedTrees;
                if (list != null) {
                    foreach (global::Behave.NewAssets.Tree item in list) {
                        ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                        BclHelpers.WriteNetObject(item, writer, 34, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the blueprint; supported trees are appended to an existing list and resolved
        /// through the reference table, and unknown fields are skipped.
        /// </summary>
        private static global::Behave.NewAssets.AgentBlueprint Read(global::Behave.NewAssets.AgentBlueprint instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.AgentBlueprint(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Name = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.AgentBlueprint(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_BaseClass = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.AgentBlueprint(); ProtoReader.NoteObject(instance, reader); }
                        {
                            List<global::Behave.NewAssets.Tree> list = instance.m_SupportedTrees, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.Tree>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                list.Add((global::Behave.NewAssets.Tree)BclHelpers.ReadNetObject(null, reader, 34, typeof(global::Behave.NewAssets.Tree), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_SupportedTrees = list;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.AgentBlueprint(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.AgentBlueprint(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the address bytes as field 1 when not null and the port as field 2, even when 0,
        /// then any extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.BroadcastAvailable instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.BroadcastAvailable))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.BroadcastAvailable), instance.GetType());
            {
                byte[] value = instance.IP;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    ProtoWriter.WriteBytes(value, writer);
                }
            }
            {
                int value = instance.Port;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the two fields; unknown fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.BroadcastAvailable Read(global::Behave.NewAssets.BroadcastAvailable instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.BroadcastAvailable(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // As with the asset bytes, a repeated field 1 is joined onto the bytes
                            // already held instead of replacing them.
                            byte[] value = ProtoReader.AppendBytes(instance.IP, reader);
                            if (value != null) { instance.IP = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.BroadcastAvailable(); ProtoReader.NoteObject(instance, reader); }
                        // The port is taken as a signed 32-bit varint, as written; no range check
                        // is made here.
                        instance.Port = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.BroadcastAvailable(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.BroadcastAvailable(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the two end components by reference under key 12, so an end whose body has not
        /// yet been written goes through Write(Node) with its hooks. The control flag is written
        /// only when true, and the enabled flag follows the rule noted below.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Connection instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Connection))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Connection), instance.GetType());
            {
                // Key 12 covers the whole node hierarchy, so the from end is written with its full
                // subtype nesting even though the field is typed OutputComponent.
                global::Behave.NewAssets.OutputComponent value = instance.m_From;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 12, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                global::Behave.NewAssets.Component value = instance.m_To;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 12, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                bool value = instance.m_Control;
                if (value) {
                    ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(value, writer);
                }
            }
            {
                bool value = instance.m_Enabled;
                // Only false is written. On read, a missing flag leaves the constructor's true.
                if (!value) {
                    ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                    ProtoWriter.WriteBoolean(value, writer);
                }
            }
        }
        /// <summary>
        /// Reads a connection, creating it on the first field; unknown fields are skipped.
        /// </summary>
        private static global::Behave.NewAssets.Connection Read(global::Behave.NewAssets.Connection instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Connection(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // Key 12 makes ReadNetObject go through Read(Node), which returns the
                            // concrete node; the cast then requires that node to be an
                            // OutputComponent or it throws InvalidCastException.
                            global::Behave.NewAssets.OutputComponent value = (global::Behave.NewAssets.OutputComponent)BclHelpers.ReadNetObject(instance.m_From, reader, 12, typeof(global::Behave.NewAssets.OutputComponent), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_From = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Connection(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // The to end is read the same way and only needs to be some Component.
                            global::Behave.NewAssets.Component value = (global::Behave.NewAssets.Component)BclHelpers.ReadNetObject(instance.m_To, reader, 12, typeof(global::Behave.NewAssets.Component), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_To = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.Connection(); ProtoReader.NoteObject(instance, reader); }
                        instance.m_Control = reader.ReadBoolean();
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.Connection(); ProtoReader.NoteObject(instance, reader); }
                        // An explicit false read here is what turns off the enabled flag, since
                        // true is never sent.
                        instance.m_Enabled = reader.ReadBoolean();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Connection(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Connection(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Carries no fields; only extension data captured on an earlier read is written back.
        /// </summary>
        private static void Write(global::Behave.NewAssets.InitialStateEnd instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.InitialStateEnd))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.InitialStateEnd), instance.GetType());
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Every field in the body is stored as extension data, so the object keeps whatever a
        /// sender included even though none of it is decoded.
        /// </summary>
        private static global::Behave.NewAssets.InitialStateEnd Read(global::Behave.NewAssets.InitialStateEnd instance, ProtoReader reader) {
            while (reader.ReadFieldHeader() > 0) {
                if (instance == null) { instance = new global::Behave.NewAssets.InitialStateEnd(); ProtoReader.NoteObject(instance, reader); }
                reader.AppendExtensionData(instance);
            }
            if (instance == null) { instance = new global::Behave.NewAssets.InitialStateEnd(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// The pre hook runs before the exact-type check, so it runs even when that check then
        /// throws. Trees go out as field-1 entries under key 34 and blueprints as field-2 entries
        /// under key 18, both by reference, followed by the mandatory action names as field-3
        /// strings.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Library instance, ProtoWriter writer) {
            instance.OnPreSerialization();
            if (instance.GetType() != typeof(global::Behave.NewAssets.Library))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Library), instance.GetType());
            {
                List<global::Behave.NewAssets.Tree> list = instance.m_Trees;
                if (list != null) {
                    foreach (global::Behave.NewAssets.Tree item in list) {
                        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                        // A tree body written here is recorded in the writer's reference table, so
                        // the same tree appearing later inside a blueprint's supported list is
                        // sent as an id only.
                        BclHelpers.WriteNetObject(item, writer, 34, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            {
                List<global::Behave.NewAssets.AgentBlueprint> list = instance.m_AgentBlueprints;
                if (list != null) {
                    foreach (global::Behave.NewAssets.AgentBlueprint item in list) {
                        ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                        BclHelpers.WriteNetObject(item, writer, 18, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            {
                List<string> list = instance.m_MandatoryActions;
                if (list != null) {
                    foreach (string item in list) {
                        ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                        ProtoWriter.WriteString(item, writer);
                    }
                }
            }
            // The post hook comes after the last field; an exception thrown while writing skips
            // it.
            instance.OnPostSerialisation();
        }
        /// <summary>
        /// Reads trees, blueprints and action names, appending to existing lists; unknown fields
        /// are skipped.
        /// </summary>
        private static global::Behave.NewAssets.Library Read(global::Behave.NewAssets.Library instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Library(); ProtoReader.NoteObject(instance, reader); }
                        {
                            List<global::Behave.NewAssets.Tree> list = instance.m_Trees, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.Tree>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                // Trees whose bodies are read here run their own OnDeserialized at
                                // the end of Read(Tree), so their hooks fire before the Library's
                                // own hook below and while later Library fields are still unread.
                                list.Add((global::Behave.NewAssets.Tree)BclHelpers.ReadNetObject(null, reader, 34, typeof(global::Behave.NewAssets.Tree), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_Trees = list;
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Library(); ProtoReader.NoteObject(instance, reader); }
                        {
                            List<global::Behave.NewAssets.AgentBlueprint> list = instance.m_AgentBlueprints, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.AgentBlueprint>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                list.Add((global::Behave.NewAssets.AgentBlueprint)BclHelpers.ReadNetObject(null, reader, 18, typeof(global::Behave.NewAssets.AgentBlueprint), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_AgentBlueprints = list;
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.Library(); ProtoReader.NoteObject(instance, reader); }
                        {
                            List<string> list = instance.m_MandatoryActions, original = list;
                            if (list == null) list = new List<string>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                // Action names are appended, so a constructor that seeds this list
                                // keeps its entries ahead of the ones read.
                                list.Add(reader.ReadString());
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_MandatoryActions = list;
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Library(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Library(); ProtoReader.NoteObject(instance, reader); }
            // The hook runs once the whole Library message has been consumed, after the hooks of
            // any trees whose bodies appeared in it.
            instance.OnDeserialized();
            return instance;
        }
        /// <summary>
        /// Writes the message type as field 1, even for its first member, then each payload that is
        /// not null under fields 2 to 18, in the order listed below, and finally any extension
        /// data. Nothing here ties the type to the payload: several payloads may be set and all are
        /// written.
        /// </summary>
        private static void Write(global::Behave.NewAssets.MessageContainer instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.MessageContainer))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.MessageContainer), instance.GetType());
            {
                global::Behave.NewAssets.MessageType value = instance.Type;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                // Fixed wire mapping, kept identical in the reader and in the standalone
                // MessageType writer. Example: TickTree goes out as 7 and UpdateBreakPoint as 16;
                // a value outside the listed members throws.
                switch (value) {
                    case global::Behave.NewAssets.MessageType.BroadcastAvailable:
                        ProtoWriter.WriteInt32(0, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.InitialStateEnd:
                        ProtoWriter.WriteInt32(1, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.AddAgent:
                        ProtoWriter.WriteInt32(2, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.AddTree:
                        ProtoWriter.WriteInt32(3, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.AddAgentTrees:
                        ProtoWriter.WriteInt32(4, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.UpdateTree:
                        ProtoWriter.WriteInt32(5, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.SetTreePlugged:
                        ProtoWriter.WriteInt32(6, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.TickTree:
                        ProtoWriter.WriteInt32(7, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.ResetTree:
                        ProtoWriter.WriteInt32(8, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.AddOverride:
                        ProtoWriter.WriteInt32(9, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.RemoveOverride:
                        ProtoWriter.WriteInt32(10, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.UpdateOverride:
                        ProtoWriter.WriteInt32(11, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.RemoveTree:
                        ProtoWriter.WriteInt32(12, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.RemoveAgent:
                        ProtoWriter.WriteInt32(13, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.AddBreakPoint:
                        ProtoWriter.WriteInt32(14, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.RemoveBreakPoint:
                        ProtoWriter.WriteInt32(15, writer);
                        break;
                    case global::Behave.NewAssets.MessageType.UpdateBreakPoint:
                        ProtoWriter.WriteInt32(16, writer);
                        break;
                    default:
                        ProtoWriter.ThrowEnumException(writer, value);
                        break;
                }
            }
            {
                global::Behave.NewAssets.BroadcastAvailable value = instance.BroadcastAvailable;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    // Each payload is a separate object, so it is passed to StartSubItem, unlike
                    // the inheritance sub-messages above.
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.InitialStateEnd value = instance.InitialStateEnd;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.AddAgent value = instance.AddAgent;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.AddTree value = instance.AddTree;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.AddAgentTrees value = instance.AddAgentTrees;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.UpdateTree value = instance.UpdateTree;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.SetTreePlugged value = instance.SetTreePlugged;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.TickTree value = instance.TickTree;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.ResetTree value = instance.ResetTree;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.AddOverride value = instance.AddOverride;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(11, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.RemoveOverride value = instance.RemoveOverride;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.UpdateOverride value = instance.UpdateOverride;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(13, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.RemoveTree value = instance.RemoveTree;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(14, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.RemoveAgent value = instance.RemoveAgent;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(15, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.AddBreakPoint value = instance.AddBreakPoint;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(16, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.RemoveBreakPoint value = instance.RemoveBreakPoint;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(17, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                global::Behave.NewAssets.UpdateBreakPoint value = instance.UpdateBreakPoint;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(18, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the type and any payloads. Each payload reader receives the payload already on the
        /// container, so a repeated field number merges into one object instead of replacing it.
        /// Unknown fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.MessageContainer Read(global::Behave.NewAssets.MessageContainer instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.MessageType value = default(global::Behave.NewAssets.MessageType);
                            // Only 0 to 16 are accepted, matching the writer; any other number
                            // throws through ThrowEnumException rather than being stored as an
                            // unnamed value.
                            int raw = reader.ReadInt32();
                            switch (raw) {
                                case 0:
                                    value = global::Behave.NewAssets.MessageType.BroadcastAvailable;
                                    break;
                                case 1:
                                    value = global::Behave.NewAssets.MessageType.InitialStateEnd;
                                    break;
                                case 2:
                                    value = global::Behave.NewAssets.MessageType.AddAgent;
                                    break;
                                case 3:
                                    value = global::Behave.NewAssets.MessageType.AddTree;
                                    break;
                                case 4:
                                    value = global::Behave.NewAssets.MessageType.AddAgentTrees;
                                    break;
                                case 5:
                                    value = global::Behave.NewAssets.MessageType.UpdateTree;
                                    break;
                                case 6:
                                    value = global::Behave.NewAssets.MessageType.SetTreePlugged;
                                    break;
                                case 7:
                                    value = global::Behave.NewAssets.MessageType.TickTree;
                                    break;
                                case 8:
                                    value = global::Behave.NewAssets.MessageType.ResetTree;
                                    break;
                                case 9:
                                    value = global::Behave.NewAssets.MessageType.AddOverride;
                                    break;
                                case 10:
                                    value = global::Behave.NewAssets.MessageType.RemoveOverride;
                                    break;
                                case 11:
                                    value = global::Behave.NewAssets.MessageType.UpdateOverride;
                                    break;
                                case 12:
                                    value = global::Behave.NewAssets.MessageType.RemoveTree;
                                    break;
                                case 13:
                                    value = global::Behave.NewAssets.MessageType.RemoveAgent;
                                    break;
                                case 14:
                                    value = global::Behave.NewAssets.MessageType.AddBreakPoint;
                                    break;
                                case 15:
                                    value = global::Behave.NewAssets.MessageType.RemoveBreakPoint;
                                    break;
                                case 16:
                                    value = global::Behave.NewAssets.MessageType.UpdateBreakPoint;
                                    break;
                                default:
                                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.MessageType), raw);
                                    break;
                            }
                            instance.Type = value;
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.BroadcastAvailable value = instance.BroadcastAvailable;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            // Read(BroadcastAvailable) fills in the existing payload or creates
                            // one when null; the same holds for every payload case below.
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.BroadcastAvailable = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.InitialStateEnd value = instance.InitialStateEnd;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.InitialStateEnd = value; }
                        }
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.AddAgent value = instance.AddAgent;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.AddAgent = value; }
                        }
                        continue;
                    case 5:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.AddTree value = instance.AddTree;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.AddTree = value; }
                        }
                        continue;
                    case 6:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.AddAgentTrees value = instance.AddAgentTrees;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.AddAgentTrees = value; }
                        }
                        continue;
                    case 7:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.UpdateTree value = instance.UpdateTree;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            // UpdateTree payloads may contain nested subtree updates;
                            // Read(UpdateTree) handles that recursion itself.
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.UpdateTree = value; }
                        }
                        continue;
                    case 8:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.SetTreePlugged value = instance.SetTreePlugged;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.SetTreePlugged = value; }
                        }
                        continue;
                    case 9:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.TickTree value = instance.TickTree;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.TickTree = value; }
                        }
                        continue;
                    case 10:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.ResetTree value = instance.ResetTree;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.ResetTree = value; }
                        }
                        continue;
                    case 11:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.AddOverride value = instance.AddOverride;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.AddOverride = value; }
                        }
                        continue;
                    case 12:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.RemoveOverride value = instance.RemoveOverride;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.RemoveOverride = value; }
                        }
                        continue;
                    case 13:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.UpdateOverride value = instance.UpdateOverride;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.UpdateOverride = value; }
                        }
                        continue;
                    case 14:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.RemoveTree value = instance.RemoveTree;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.RemoveTree = value; }
                        }
                        continue;
                    case 15:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.RemoveAgent value = instance.RemoveAgent;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.RemoveAgent = value; }
                        }
                        continue;
                    case 16:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.AddBreakPoint value = instance.AddBreakPoint;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.AddBreakPoint = value; }
                        }
                        continue;
                    case 17:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.RemoveBreakPoint value = instance.RemoveBreakPoint;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.RemoveBreakPoint = value; }
                        }
                        continue;
                    case 18:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.UpdateBreakPoint value = instance.UpdateBreakPoint;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.UpdateBreakPoint = value; }
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
                        // Unknown fields are kept on the container so they survive a
                        // read-then-write round trip.
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.MessageContainer(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the owning component by reference under key 12, the parameter type as field 2
        /// when not the enum default, and the name as field 3. Context maps to 0, String to 1 and
        /// Float to 2; other values throw.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Parameter instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Parameter))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Parameter), instance.GetType());
            {
                global::Behave.NewAssets.Component value = instance.m_Component;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    // A component written here that already appeared in a tree's component list
                    // costs only an id; otherwise its full body goes out through Write(Node).
                    BclHelpers.WriteNetObject(value, writer, 12, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                global::Behave.NewAssets.ParameterType value = instance.m_Type;
                if (value != default(global::Behave.NewAssets.ParameterType)) {
                    ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                    switch (value) {
                        case global::Behave.NewAssets.ParameterType.Context:
                            ProtoWriter.WriteInt32(0, writer);
                            break;
                        case global::Behave.NewAssets.ParameterType.String:
                            ProtoWriter.WriteInt32(1, writer);
                            break;
                        case global::Behave.NewAssets.ParameterType.Float:
                            ProtoWriter.WriteInt32(2, writer);
                            break;
                        default:
                            ProtoWriter.ThrowEnumException(writer, value);
                            break;
                    }
                }
            }
            {
                string value = instance.m_Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
        }
        /// <summary>
        /// Reads a parameter, creating it on the first field; unknown fields are skipped.
        /// </summary>
        private static global::Behave.NewAssets.Parameter Read(global::Behave.NewAssets.Parameter instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parameter(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // Read(Node) through key 12 produces the concrete component, and the
                            // cast requires it to be a Component.
                            global::Behave.NewAssets.Component value = (global::Behave.NewAssets.Component)BclHelpers.ReadNetObject(instance.m_Component, reader, 12, typeof(global::Behave.NewAssets.Component), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Component = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parameter(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.ParameterType value = default(global::Behave.NewAssets.ParameterType);
                            // Only 0, 1 and 2 are accepted; an absent field leaves the
                            // constructor's type.
                            int raw = reader.ReadInt32();
                            switch (raw) {
                                case 0:
                                    value = global::Behave.NewAssets.ParameterType.Context;
                                    break;
                                case 1:
                                    value = global::Behave.NewAssets.ParameterType.String;
                                    break;
                                case 2:
                                    value = global::Behave.NewAssets.ParameterType.Float;
                                    break;
                                default:
                                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.ParameterType), raw);
                                    break;
                            }
                            instance.m_Type = value;
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parameter(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Name = value; }
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Parameter(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Parameter(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the referenced parameter under key 24 by reference, so a value points at the same
        /// Parameter object a component lists in its parameters, then the string value and the
        /// float value, leaving out null and 0f.
        /// </summary>
        private static void Write(global::Behave.NewAssets.ParameterValue instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.ParameterValue))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.ParameterValue), instance.GetType());
            {
                global::Behave.NewAssets.Parameter value = instance.m_Parameter;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 24, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                string value = instance.m_StringValue;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                float value = instance.m_FloatValue;
                if (value != 0f) {
                    ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(value, writer);
                }
            }
        }
        /// <summary>
        /// Reads the parameter link, the string value and the float value; unknown fields are
        /// skipped.
        /// </summary>
        private static global::Behave.NewAssets.ParameterValue Read(global::Behave.NewAssets.ParameterValue instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.ParameterValue(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // With AsReference, an id seen earlier returns the Parameter recorded
                            // then, keeping the value linked to the shared object rather than a
                            // copy.
                            global::Behave.NewAssets.Parameter value = (global::Behave.NewAssets.Parameter)BclHelpers.ReadNetObject(instance.m_Parameter, reader, 24, typeof(global::Behave.NewAssets.Parameter), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Parameter = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.ParameterValue(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_StringValue = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.ParameterValue(); ProtoReader.NoteObject(instance, reader); }
                        instance.m_FloatValue = reader.ReadSingle();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.ParameterValue(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.ParameterValue(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the two coordinates as fixed 32-bit floats, leaving out 0f, so a point at the
        /// origin is an empty message that reads back with the constructor's coordinates.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Point instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.Point))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Point), instance.GetType());
            {
                float value = instance.m_X;
                if (value != 0f) {
                    ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(value, writer);
                }
            }
            {
                float value = instance.m_Y;
                if (value != 0f) {
                    ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(value, writer);
                }
            }
        }
        /// <summary>
        /// Reads the coordinates into the given point, or into a new one when null; an empty body
        /// still yields a Point.
        /// </summary>
        private static global::Behave.NewAssets.Point Read(global::Behave.NewAssets.Point instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Point(); ProtoReader.NoteObject(instance, reader); }
                        instance.m_X = reader.ReadSingle();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Point(); ProtoReader.NoteObject(instance, reader); }
                        instance.m_Y = reader.ReadSingle();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Point(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Point(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the agent ID even when 0, then any extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.RemoveAgent instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.RemoveAgent))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.RemoveAgent), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the agent ID; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.RemoveAgent Read(global::Behave.NewAssets.RemoveAgent instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveAgent(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveAgent(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.RemoveAgent(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the tree and component IDs even when 0, using the same layout as AddBreakPoint.
        /// </summary>
        private static void Write(global::Behave.NewAssets.RemoveBreakPoint instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.RemoveBreakPoint))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.RemoveBreakPoint), instance.GetType());
            {
                int value = instance.TreeID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                int value = instance.ComponentID;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the two IDs; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.RemoveBreakPoint Read(global::Behave.NewAssets.RemoveBreakPoint instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.TreeID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.ComponentID = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.RemoveBreakPoint(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the tree ID even when 0 and the name when not null, matching the first two fields
        /// of AddOverride.
        /// </summary>
        private static void Write(global::Behave.NewAssets.RemoveOverride instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.RemoveOverride))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.RemoveOverride), instance.GetType());
            {
                int value = instance.TreeID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                string value = instance.Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the tree ID and name; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.RemoveOverride Read(global::Behave.NewAssets.RemoveOverride instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.TreeID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveOverride(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.Name = value; }
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveOverride(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.RemoveOverride(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the tree ID even when 0, then any extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.RemoveTree instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.RemoveTree))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.RemoveTree), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the tree ID; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.RemoveTree Read(global::Behave.NewAssets.RemoveTree instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.RemoveTree(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.RemoveTree(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Same single-ID layout as RemoveTree.
        /// </summary>
        private static void Write(global::Behave.NewAssets.ResetTree instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.ResetTree))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.ResetTree), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the ID; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.ResetTree Read(global::Behave.NewAssets.ResetTree instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.ResetTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.ResetTree(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.ResetTree(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the ID and the plugged flag, both even at 0 or false, so the receiver can tell an
        /// unplug from a missing value.
        /// </summary>
        private static void Write(global::Behave.NewAssets.SetTreePlugged instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.SetTreePlugged))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.SetTreePlugged), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                bool value = instance.Plugged;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the ID and flag; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.SetTreePlugged Read(global::Behave.NewAssets.SetTreePlugged instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.SetTreePlugged(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.SetTreePlugged(); ProtoReader.NoteObject(instance, reader); }
                        instance.Plugged = reader.ReadBoolean();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.SetTreePlugged(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.SetTreePlugged(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the tree ID even when 0, then any extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.TickTree instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.TickTree))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.TickTree), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the ID; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.TickTree Read(global::Behave.NewAssets.TickTree instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.TickTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.TickTree(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.TickTree(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// The pre hook runs before the type check and before any field is written. Fields: library
        /// by reference under key 22, name, each component under key 12, base connection under key
        /// 20, frequency as a fixed 32-bit float left out at 0f, and comment. The post hook follows
        /// the last field.
        /// </summary>
        private static void Write(global::Behave.NewAssets.Tree instance, ProtoWriter writer) {
            instance.OnPreSerialization();
            if (instance.GetType() != typeof(global::Behave.NewAssets.Tree))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.Tree), instance.GetType());
            {
                global::Behave.NewAssets.Library value = instance.m_Library;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    // The library links back to its trees, so writing it by reference is what
                    // stops Tree to Library to Tree from recursing: the second meeting with either
                    // object writes only its id.
                    BclHelpers.WriteNetObject(value, writer, 22, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                string value = instance.m_Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                List<global::Behave.NewAssets.Component> list = instance.m_Components;
                if (list != null) {
                    foreach (global::Behave.NewAssets.Component item in list) {
                        ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                        // Each component goes through key 12, so its body, if not yet written,
                        // passes through Write(Node) with its hooks, its position and its full
                        // subtype nesting.
                        BclHelpers.WriteNetObject(item, writer, 12, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                    }
                }
            }
            {
                global::Behave.NewAssets.Connection value = instance.m_BaseConnection;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                    BclHelpers.WriteNetObject(value, writer, 20, BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                }
            }
            {
                float value = instance.m_Frequency;
                if (value != 0f) {
                    ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
                    ProtoWriter.WriteSingle(value, writer);
                }
            }
            {
                string value = instance.m_Comment;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            instance.OnPostSerialisation();
        }
        /// <summary>
        /// Reads a tree, creating and recording it on the first field so references back to it from
        /// its components or library resolve to this object; unknown fields are skipped, and
        /// OnDeserialized runs after the loop.
        /// </summary>
        private static global::Behave.NewAssets.Tree Read(global::Behave.NewAssets.Tree instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.Library value = (global::Behave.NewAssets.Library)BclHelpers.ReadNetObject(instance.m_Library, reader, 22, typeof(global::Behave.NewAssets.Library), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_Library = value; }
                        }
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Name = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            List<global::Behave.NewAssets.Component> list = instance.m_Components, original = list;
                            if (list == null) list = new List<global::Behave.NewAssets.Component>();
                            int fieldNumber = reader.FieldNumber;
                            do {
                                // Every element is read through Read(Node), so the list receives
                                // concrete objects such as Sequence or Action rather than plain
                                // Components.
                                list.Add((global::Behave.NewAssets.Component)BclHelpers.ReadNetObject(null, reader, 12, typeof(global::Behave.NewAssets.Component), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor));
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            if (original != list)
                                instance.m_Components = list;
                        }
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            global::Behave.NewAssets.Connection value = (global::Behave.NewAssets.Connection)BclHelpers.ReadNetObject(instance.m_BaseConnection, reader, 20, typeof(global::Behave.NewAssets.Connection), BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor);
                            if (value != null) { instance.m_BaseConnection = value; }
                        }
                        continue;
                    case 5:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        // A frequency absent from the stream, which includes a written 0f, leaves
                        // the constructor's value.
                        instance.m_Frequency = reader.ReadSingle();
                        continue;
                    case 6:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.m_Comment = value; }
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.Tree(); ProtoReader.NoteObject(instance, reader); }
            // The hook runs after the whole Tree message, including components whose bodies were
            // read inside it and whose own hooks have already run.
            instance.OnDeserialized();
            return instance;
        }
        /// <summary>
        /// Writes tree ID, component ID and enabled flag, all even at 0 or false, then any
        /// extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.UpdateBreakPoint instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.UpdateBreakPoint))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.UpdateBreakPoint), instance.GetType());
            {
                int value = instance.TreeID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                int value = instance.ComponentID;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                bool value = instance.Enabled;
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the three fields; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.UpdateBreakPoint Read(global::Behave.NewAssets.UpdateBreakPoint instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.TreeID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.ComponentID = reader.ReadInt32();
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        instance.Enabled = reader.ReadBoolean();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateBreakPoint(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.UpdateBreakPoint(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Same four-field layout as AddOverride, each of TreeID, Value and Enabled written even at
        /// 0 or false.
        /// </summary>
        private static void Write(global::Behave.NewAssets.UpdateOverride instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.UpdateOverride))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.UpdateOverride), instance.GetType());
            {
                int value = instance.TreeID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                string value = instance.Name;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                    ProtoWriter.WriteString(value, writer);
                }
            }
            {
                int value = instance.Value;
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                bool value = instance.Enabled;
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(value, writer);
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads the four fields; other fields become extension data.
        /// </summary>
        private static global::Behave.NewAssets.UpdateOverride Read(global::Behave.NewAssets.UpdateOverride instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.TreeID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateOverride(); ProtoReader.NoteObject(instance, reader); }
                        {
                            string value = reader.ReadString();
                            if (value != null) { instance.Name = value; }
                        }
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.Value = reader.ReadInt32();
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateOverride(); ProtoReader.NoteObject(instance, reader); }
                        instance.Enabled = reader.ReadBoolean();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateOverride(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.UpdateOverride(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes ID, active component ID and plugged flag unconditionally, then an optional nested
        /// UpdateTree as field 4 through this same method, so updates can nest to whatever depth
        /// the object chain has, then any extension data.
        /// </summary>
        private static void Write(global::Behave.NewAssets.UpdateTree instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.UpdateTree))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.UpdateTree), instance.GetType());
            {
                int value = instance.ID;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                int value = instance.ActiveComponentID;
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(value, writer);
            }
            {
                bool value = instance.Plugged;
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(value, writer);
            }
            {
                global::Behave.NewAssets.UpdateTree value = instance.SubtreeUpdate;
                if (value != null) {
                    ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(value, writer);
                    Write(value, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            ProtoWriter.AppendExtensionData(instance, writer);
        }
        /// <summary>
        /// Reads an update, recursing into Read(UpdateTree) for field 4; unknown fields become
        /// extension data.
        /// </summary>
        private static global::Behave.NewAssets.UpdateTree Read(global::Behave.NewAssets.UpdateTree instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.ID = reader.ReadInt32();
                        continue;
                    case 2:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.ActiveComponentID = reader.ReadInt32();
                        continue;
                    case 3:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateTree(); ProtoReader.NoteObject(instance, reader); }
                        instance.Plugged = reader.ReadBoolean();
                        continue;
                    case 4:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateTree(); ProtoReader.NoteObject(instance, reader); }
                        {
                            // The existing subtree update is passed down, so repeated field-4
                            // entries merge into one nested object instead of replacing it.
                            global::Behave.NewAssets.UpdateTree value = instance.SubtreeUpdate;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            value = Read(value, reader);
                            ProtoReader.EndSubItem(token, reader);
                            if (value != null) { instance.SubtreeUpdate = value; }
                        }
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.UpdateTree(); ProtoReader.NoteObject(instance, reader); }
                        reader.AppendExtensionData(instance);
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.UpdateTree(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Writes the version as field 1 only when it is not 0; version 0 produces an empty
        /// message.
        /// </summary>
        private static void Write(global::Behave.NewAssets.VersionContainer instance, ProtoWriter writer) {
            if (instance.GetType() != typeof(global::Behave.NewAssets.VersionContainer))
                TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.NewAssets.VersionContainer), instance.GetType());
            {
                int value = instance.m_Version;
                if (value != 0) {
                    ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                    ProtoWriter.WriteInt32(value, writer);
                }
            }
        }
        /// <summary>
        /// Reads the version; a missing field leaves the constructor's value, and unknown fields
        /// are skipped.
        /// </summary>
        private static global::Behave.NewAssets.VersionContainer Read(global::Behave.NewAssets.VersionContainer instance, ProtoReader reader) {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0) {
                switch (field) {
                    case 1:
                        if (instance == null) { instance = new global::Behave.NewAssets.VersionContainer(); ProtoReader.NoteObject(instance, reader); }
                        instance.m_Version = reader.ReadInt32();
                        continue;
                    default:
                        if (instance == null) { instance = new global::Behave.NewAssets.VersionContainer(); ProtoReader.NoteObject(instance, reader); }
                        reader.SkipField();
                        continue;
                }
            }
            if (instance == null) { instance = new global::Behave.NewAssets.VersionContainer(); ProtoReader.NoteObject(instance, reader); }
            return instance;
        }
        /// <summary>
        /// Standalone writer for key 39, used when the value handed to Serialize is the enum itself
        /// rather than a Parallel field. It writes field 1 with the same mapping as
        /// Write(Parallel), One to 1 and All to 2, and does not leave out the default value.
        /// </summary>
        private static void Write(global::Behave.NewAssets.ComponentCompletionType value, ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch (value) {
                case global::Behave.NewAssets.ComponentCompletionType.One:
                    ProtoWriter.WriteInt32(1, writer);
                    break;
                case global::Behave.NewAssets.ComponentCompletionType.All:
                    ProtoWriter.WriteInt32(2, writer);
                    break;
                default:
                    ProtoWriter.ThrowEnumException(writer, value);
                    break;
            }
        }
        /// <summary>
        /// Decodes one varint at the reader's current position, without reading a field header
        /// first; 1 and 2 map to members and any other number throws.
        /// </summary>
        private static global::Behave.NewAssets.ComponentCompletionType Read(global::Behave.NewAssets.ComponentCompletionType value, ProtoReader reader) {
            global::Behave.NewAssets.ComponentCompletionType result = default(global::Behave.NewAssets.ComponentCompletionType);
            int raw = reader.ReadInt32();
            switch (raw) {
                case 1:
                    result = global::Behave.NewAssets.ComponentCompletionType.One;
                    break;
                case 2:
                    result = global::Behave.NewAssets.ComponentCompletionType.All;
                    break;
                default:
                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.ComponentCompletionType), raw);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Standalone writer for key 40 with the Success 0, Failure 1, SuccessOrFailure 2 mapping
        /// used inside Write(Parallel).
        /// </summary>
        private static void Write(global::Behave.NewAssets.ChildCompletionType value, ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch (value) {
                case global::Behave.NewAssets.ChildCompletionType.Success:
                    ProtoWriter.WriteInt32(0, writer);
                    break;
                case global::Behave.NewAssets.ChildCompletionType.Failure:
                    ProtoWriter.WriteInt32(1, writer);
                    break;
                case global::Behave.NewAssets.ChildCompletionType.SuccessOrFailure:
                    ProtoWriter.WriteInt32(2, writer);
                    break;
                default:
                    ProtoWriter.ThrowEnumException(writer, value);
                    break;
            }
        }
        /// <summary>
        /// Decodes one varint; 0, 1 and 2 are accepted and anything else throws.
        /// </summary>
        private static global::Behave.NewAssets.ChildCompletionType Read(global::Behave.NewAssets.ChildCompletionType value, ProtoReader reader) {
            global::Behave.NewAssets.ChildCompletionType result = default(global::Behave.NewAssets.ChildCompletionType);
            int raw = reader.ReadInt32();
            switch (raw) {
                case 0:
                    result = global::Behave.NewAssets.ChildCompletionType.Success;
                    break;
                case 1:
                    result = global::Behave.NewAssets.ChildCompletionType.Failure;
                    break;
                case 2:
                    result = global::Behave.NewAssets.ChildCompletionType.SuccessOrFailure;
                    break;
                default:
                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.ChildCompletionType), raw);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Standalone writer for key 41, sharing the 0 to 16 mapping used by
        /// Write(MessageContainer); the two tables must be kept in step.
        /// </summary>
        private static void Write(global::Behave.NewAssets.MessageType value, ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch (value) {
                case global::Behave.NewAssets.MessageType.BroadcastAvailable:
                    ProtoWriter.WriteInt32(0, writer);
                    break;
                case global::Behave.NewAssets.MessageType.InitialStateEnd:
                    ProtoWriter.WriteInt32(1, writer);
                    break;
                case global::Behave.NewAssets.MessageType.AddAgent:
                    ProtoWriter.WriteInt32(2, writer);
                    break;
                case global::Behave.NewAssets.MessageType.AddTree:
                    ProtoWriter.WriteInt32(3, writer);
                    break;
                case global::Behave.NewAssets.MessageType.AddAgentTrees:
                    ProtoWriter.WriteInt32(4, writer);
                    break;
                case global::Behave.NewAssets.MessageType.UpdateTree:
                    ProtoWriter.WriteInt32(5, writer);
                    break;
                case global::Behave.NewAssets.MessageType.SetTreePlugged:
                    ProtoWriter.WriteInt32(6, writer);
                    break;
                case global::Behave.NewAssets.MessageType.TickTree:
                    ProtoWriter.WriteInt32(7, writer);
                    break;
                case global::Behave.NewAssets.MessageType.ResetTree:
                    ProtoWriter.WriteInt32(8, writer);
                    break;
                case global::Behave.NewAssets.MessageType.AddOverride:
                    ProtoWriter.WriteInt32(9, writer);
                    break;
                case global::Behave.NewAssets.MessageType.RemoveOverride:
                    ProtoWriter.WriteInt32(10, writer);
                    break;
                case global::Behave.NewAssets.MessageType.UpdateOverride:
                    ProtoWriter.WriteInt32(11, writer);
                    break;
                case global::Behave.NewAssets.MessageType.RemoveTree:
                    ProtoWriter.WriteInt32(12, writer);
                    break;
                case global::Behave.NewAssets.MessageType.RemoveAgent:
                    ProtoWriter.WriteInt32(13, writer);
                    break;
                case global::Behave.NewAssets.MessageType.AddBreakPoint:
                    ProtoWriter.WriteInt32(14, writer);
                    break;
                case global::Behave.NewAssets.MessageType.RemoveBreakPoint:
                    ProtoWriter.WriteInt32(15, writer);
                    break;
                case global::Behave.NewAssets.MessageType.UpdateBreakPoint:
                    ProtoWriter.WriteInt32(16, writer);
                    break;
                default:
                    ProtoWriter.ThrowEnumException(writer, value);
                    break;
            }
        }
        /// <summary>
        /// Decodes one varint against the same 0 to 16 table; numbers outside it throw.
        /// </summary>
        private static global::Behave.NewAssets.MessageType Read(global::Behave.NewAssets.MessageType value, ProtoReader reader) {
            global::Behave.NewAssets.MessageType result = default(global::Behave.NewAssets.MessageType);
            int raw = reader.ReadInt32();
            switch (raw) {
                case 0:
                    result = global::Behave.NewAssets.MessageType.BroadcastAvailable;
                    break;
                case 1:
                    result = global::Behave.NewAssets.MessageType.InitialStateEnd;
                    break;
                case 2:
                    result = global::Behave.NewAssets.MessageType.AddAgent;
                    break;
                case 3:
                    result = global::Behave.NewAssets.MessageType.AddTree;
                    break;
                case 4:
                    result = global::Behave.NewAssets.MessageType.AddAgentTrees;
                    break;
                case 5:
                    result = global::Behave.NewAssets.MessageType.UpdateTree;
                    break;
                case 6:
                    result = global::Behave.NewAssets.MessageType.SetTreePlugged;
                    break;
                case 7:
                    result = global::Behave.NewAssets.MessageType.TickTree;
                    break;
                case 8:
                    result = global::Behave.NewAssets.MessageType.ResetTree;
                    break;
                case 9:
                    result = global::Behave.NewAssets.MessageType.AddOverride;
                    break;
                case 10:
                    result = global::Behave.NewAssets.MessageType.RemoveOverride;
                    break;
                case 11:
                    result = global::Behave.NewAssets.MessageType.UpdateOverride;
                    break;
                case 12:
                    result = global::Behave.NewAssets.MessageType.RemoveTree;
                    break;
                case 13:
                    result = global::Behave.NewAssets.MessageType.RemoveAgent;
                    break;
                case 14:
                    result = global::Behave.NewAssets.MessageType.AddBreakPoint;
                    break;
                case 15:
                    result = global::Behave.NewAssets.MessageType.RemoveBreakPoint;
                    break;
                case 16:
                    result = global::Behave.NewAssets.MessageType.UpdateBreakPoint;
                    break;
                default:
                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.MessageType), raw);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Standalone writer for key 42 with the Context 0, String 1, Float 2 mapping used inside
        /// Write(Parameter).
        /// </summary>
        private static void Write(global::Behave.NewAssets.ParameterType value, ProtoWriter writer) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            switch (value) {
                case global::Behave.NewAssets.ParameterType.Context:
                    ProtoWriter.WriteInt32(0, writer);
                    break;
                case global::Behave.NewAssets.ParameterType.String:
                    ProtoWriter.WriteInt32(1, writer);
                    break;
                case global::Behave.NewAssets.ParameterType.Float:
                    ProtoWriter.WriteInt32(2, writer);
                    break;
                default:
                    ProtoWriter.ThrowEnumException(writer, value);
                    break;
            }
        }
        /// <summary>
        /// Decodes one varint; 0, 1 and 2 are accepted and anything else throws.
        /// </summary>
        private static global::Behave.NewAssets.ParameterType Read(global::Behave.NewAssets.ParameterType value, ProtoReader reader) {
            global::Behave.NewAssets.ParameterType result = default(global::Behave.NewAssets.ParameterType);
            int raw = reader.ReadInt32();
            switch (raw) {
                case 0:
                    result = global::Behave.NewAssets.ParameterType.Context;
                    break;
                case 1:
                    result = global::Behave.NewAssets.ParameterType.String;
                    break;
                case 2:
                    result = global::Behave.NewAssets.ParameterType.Float;
                    break;
                default:
                    reader.ThrowEnumException(typeof(global::Behave.NewAssets.ParameterType), raw);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Looks up the exact runtime type in knownTypes; -1 tells the base TypeModel that this
        /// model has no key for the type. Example: a Repeater yields 12, so it is handled as a
        /// Node, while a Tree yields 34.
        /// </summary>
        protected sealed override int GetKeyImpl(Type type) {
            int key;
            if (knownTypes.TryGetValue(type, out key))
                return key;
            return -1;
        }
        /// <summary>
        /// Routes an object to its writer by key with an unchecked cast, so the key and the
        /// object's type must agree or the cast throws; an unknown key writes nothing.
        /// </summary>
        protected sealed override void Serialize(int key, object value, ProtoWriter dest) {
            switch (key) {
                case 0:
                    Write((global::Behave.NewAssets.Action)value, dest);
                    break;
                case 1:
                    Write((global::Behave.NewAssets.Component)value, dest);
                    break;
                case 2:
                    Write((global::Behave.NewAssets.OutputComponent)value, dest);
                    break;
                case 3:
                    Write((global::Behave.NewAssets.Parallel)value, dest);
                    break;
                case 4:
                    Write((global::Behave.NewAssets.PrioritySelector)value, dest);
                    break;
                case 5:
                    Write((global::Behave.NewAssets.Selector)value, dest);
                    break;
                case 6:
                    Write((global::Behave.NewAssets.Sequence)value, dest);
                    break;
                case 7:
                    Write((global::Behave.NewAssets.DecoratorComponent)value, dest);
                    break;
                case 8:
                    Write((global::Behave.NewAssets.Interrupter)value, dest);
                    break;
                case 9:
                    Write((global::Behave.NewAssets.Repeater)value, dest);
                    break;
                case 10:
                    Write((global::Behave.NewAssets.Decorator)value, dest);
                    break;
                case 11:
                    Write((global::Behave.NewAssets.Reference)value, dest);
                    break;
                // Key 12 is the one GetKeyImpl returns for every node-hierarchy type, so this
                // branch is the route on which the pre and post hooks and the subtype nesting of
                // Write(Node) apply.
                case 12:
                    Write((global::Behave.NewAssets.Node)value, dest);
                    break;
                case 13:
                    Write((global::Behave.NewAssets.AddAgent)value, dest);
                    break;
                case 14:
                    Write((global::Behave.NewAssets.AddAgentTrees)value, dest);
                    break;
                case 15:
                    Write((global::Behave.NewAssets.AddBreakPoint)value, dest);
                    break;
                case 16:
                    Write((global::Behave.NewAssets.AddOverride)value, dest);
                    break;
                case 17:
                    Write((global::Behave.NewAssets.AddTree)value, dest);
                    break;
                case 18:
                    Write((global::Behave.NewAssets.AgentBlueprint)value, dest);
                    break;
                case 19:
                    Write((global::Behave.NewAssets.BroadcastAvailable)value, dest);
                    break;
                case 20:
                    Write((global::Behave.NewAssets.Connection)value, dest);
                    break;
                case 21:
                    Write((global::Behave.NewAssets.InitialStateEnd)value, dest);
                    break;
                case 22:
                    Write((global::Behave.NewAssets.Library)value, dest);
                    break;
                case 23:
                    Write((global::Behave.NewAssets.MessageContainer)value, dest);
                    break;
                case 24:
                    Write((global::Behave.NewAssets.Parameter)value, dest);
                    break;
                case 25:
                    Write((global::Behave.NewAssets.ParameterValue)value, dest);
                    break;
                case 26:
                    Write((global::Behave.NewAssets.Point)value, dest);
                    break;
                case 27:
                    Write((global::Behave.NewAssets.RemoveAgent)value, dest);
                    break;
                case 28:
                    Write((global::Behave.NewAssets.RemoveBreakPoint)value, dest);
                    break;
                case 29:
                    Write((global::Behave.NewAssets.RemoveOverride)value, dest);
                    break;
                case 30:
                    Write((global::Behave.NewAssets.RemoveTree)value, dest);
                    break;
                case 31:
                    Write((global::Behave.NewAssets.ResetTree)value, dest);
                    break;
                case 32:
                    Write((global::Behave.NewAssets.SetTreePlugged)value, dest);
                    break;
                case 33:
                    Write((global::Behave.NewAssets.TickTree)value, dest);
                    break;
                case 34:
                    Write((global::Behave.NewAssets.Tree)value, dest);
                    break;
                case 35:
                    Write((global::Behave.NewAssets.UpdateBreakPoint)value, dest);
                    break;
                case 36:
                    Write((global::Behave.NewAssets.UpdateOverride)value, dest);
                    break;
                case 37:
                    Write((global::Behave.NewAssets.UpdateTree)value, dest);
                    break;
                case 38:
                    Write((global::Behave.NewAssets.VersionContainer)value, dest);
                    break;
                case 39:
                    Write((global::Behave.NewAssets.ComponentCompletionType)value, dest);
                    break;
                case 40:
                    Write((global::Behave.NewAssets.ChildCompletionType)value, dest);
                    break;
                case 41:
                    Write((global::Behave.NewAssets.MessageType)value, dest);
                    break;
                case 42:
                    Write((global::Behave.NewAssets.ParameterType)value, dest);
                    break;
                // A key without a case writes nothing and raises no error.
                default:
                    break;
            }
        }
        /// <summary>
        /// Routes to the reader for the key and returns its result boxed as object; for key 12 that
        /// is the concrete node built by the subtype chain. An unknown key returns null.
        /// </summary>
        protected sealed override object Deserialize(int key, object value, ProtoReader source) {
            switch (key) {
                case 0:
                    return Read((global::Behave.NewAssets.Action)value, source);
                case 1:
                    return Read((global::Behave.NewAssets.Component)value, source);
                case 2:
                    return Read((global::Behave.NewAssets.OutputComponent)value, source);
                case 3:
                    return Read((global::Behave.NewAssets.Parallel)value, source);
                case 4:
                    return Read((global::Behave.NewAssets.PrioritySelector)value, source);
                case 5:
                    return Read((global::Behave.NewAssets.Selector)value, source);
                case 6:
                    return Read((global::Behave.NewAssets.Sequence)value, source);
                case 7:
                    return Read((global::Behave.NewAssets.DecoratorComponent)value, source);
                case 8:
                    return Read((global::Behave.NewAssets.Interrupter)value, source);
                case 9:
                    return Read((global::Behave.NewAssets.Repeater)value, source);
                case 10:
                    return Read((global::Behave.NewAssets.Decorator)value, source);
                case 11:
                    return Read((global::Behave.NewAssets.Reference)value, source);
                // Key 12 returns whatever concrete object Read(Node) built, for example a
                // Parallel, even though the key names the Node level.
                case 12:
                    return Read((global::Behave.NewAssets.Node)value, source);
                case 13:
                    return Read((global::Behave.NewAssets.AddAgent)value, source);
                case 14:
                    return Read((global::Behave.NewAssets.AddAgentTrees)value, source);
                case 15:
                    return Read((global::Behave.NewAssets.AddBreakPoint)value, source);
                case 16:
                    return Read((global::Behave.NewAssets.AddOverride)value, source);
                case 17:
                    return Read((global::Behave.NewAssets.AddTree)value, source);
                case 18:
                    return Read((global::Behave.NewAssets.AgentBlueprint)value, source);
                case 19:
                    return Read((global::Behave.NewAssets.BroadcastAvailable)value, source);
                case 20:
                    return Read((global::Behave.NewAssets.Connection)value, source);
                case 21:
                    return Read((global::Behave.NewAssets.InitialStateEnd)value, source);
                case 22:
                    return Read((global::Behave.NewAssets.Library)value, source);
                case 23:
                    return Read((global::Behave.NewAssets.MessageContainer)value, source);
                case 24:
                    return Read((global::Behave.NewAssets.Parameter)value, source);
                case 25:
                    return Read((global::Behave.NewAssets.ParameterValue)value, source);
                case 26:
                    return Read((global::Behave.NewAssets.Point)value, source);
                case 27:
                    return Read((global::Behave.NewAssets.RemoveAgent)value, source);
                case 28:
                    return Read((global::Behave.NewAssets.RemoveBreakPoint)value, source);
                case 29:
                    return Read((global::Behave.NewAssets.RemoveOverride)value, source);
                case 30:
                    return Read((global::Behave.NewAssets.RemoveTree)value, source);
                case 31:
                    return Read((global::Behave.NewAssets.ResetTree)value, source);
                case 32:
                    return Read((global::Behave.NewAssets.SetTreePlugged)value, source);
                case 33:
                    return Read((global::Behave.NewAssets.TickTree)value, source);
                case 34:
                    return Read((global::Behave.NewAssets.Tree)value, source);
                case 35:
                    return Read((global::Behave.NewAssets.UpdateBreakPoint)value, source);
                case 36:
                    return Read((global::Behave.NewAssets.UpdateOverride)value, source);
                case 37:
                    return Read((global::Behave.NewAssets.UpdateTree)value, source);
                case 38:
                    return Read((global::Behave.NewAssets.VersionContainer)value, source);
                // Enum keys go through the object-taking wrappers because the incoming value is a
                // possibly null object that must not be unboxed directly.
                case 39:
                    return ReadComponentCompletionType(value, source);
                case 40:
                    return ReadChildCompletionType(value, source);
                case 41:
                    return ReadMessageType(value, source);
                case 42:
                    return ReadParameterType(value, source);
                default:
                    return null;
            }
        }
        /// <summary>
        /// A null object is replaced by the enum default before calling the typed Read; otherwise
        /// the object is unboxed, which throws InvalidCastException if it boxes an unrelated type.
        /// The decoded result is boxed again on return.
        /// </summary>
        internal static object ReadComponentCompletionType(object value, ProtoReader reader) {
            if (value != null) return Read((global::Behave.NewAssets.ComponentCompletionType)value, reader);
            return Read(default(global::Behave.NewAssets.ComponentCompletionType), reader);
        }
        /// <summary>
        /// Same null-to-default handling for ChildCompletionType.
        /// </summary>
        internal static object ReadChildCompletionType(object value, ProtoReader reader) {
            if (value != null) return Read((global::Behave.NewAssets.ChildCompletionType)value, reader);
            return Read(default(global::Behave.NewAssets.ChildCompletionType), reader);
        }
        /// <summary>
        /// Same null-to-default handling for MessageType.
        /// </summary>
        internal static object ReadMessageType(object value, ProtoReader reader) {
            if (value != null) return Read((global::Behave.NewAssets.MessageType)value, reader);
            return Read(default(global::Behave.NewAssets.MessageType), reader);
        }
        /// <summary>
        /// Same null-to-default handling for ParameterType.
        /// </summary>
        internal static object ReadParameterType(object value, ProtoReader reader) {
            if (value != null) return Read((global::Behave.NewAssets.ParameterType)value, reader);
            return Read(default(global::Behave.NewAssets.ParameterType), reader);
        }
    }
}
