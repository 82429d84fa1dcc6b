using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Synoro.Products.PackagingManager.Model.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Synoro.Products.PackagingManager.Model.Output
{
    [DataContract]
    public class Output
    {
        [DataMember]
        public InputData Input { get; set; }

        [DataMember]
        public double Invalidity { get; set; }

        [DataMember]
        public List<OutputPackage> Packages { get; set; }

        [DataMember]
        public double[] OutputValues { get; set; }

        public PackageClass[] PackageClasses { get { return Input.PackageClasses; } }

        [DataMember]
        public string SolutionInfo { get; set; }

        [DataMember]
        public List<ViolationInformation> Violations { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Output(){}

        public void SerializeData(string filename)
        {
            // Reference preservation writes $id/$ref for shared objects, and
            // TypeNameHandling.Objects writes a $type for each object. Deserialize reads with the
            // same settings.
            string output = JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings() { PreserveReferencesHandling=PreserveReferencesHandling.Objects, TypeNameHandling = TypeNameHandling.Objects});
            File.WriteAllText(filename, output);

            // The input is also written on its own, to the same name with "-input.json" appended.
            output = JsonConvert.SerializeObject(Input, Formatting.Indented, new JsonSerializerSettings() { PreserveReferencesHandling=PreserveReferencesHandling.Objects, TypeNameHandling = TypeNameHandling.Objects });
            File.WriteAllText(filename +"-input.json", output);
        }

        public static Output Deserialize(string filename)
        {
            string json = File.ReadAllText(filename);
            // Every $type in the text is checked before any object is built. A type rejected by
            // IsModelType throws, so the deserializer only creates the accepted types.
            CheckTypeNames(json);
            return JsonConvert.DeserializeObject<Output>(json, new JsonSerializerSettings() { PreserveReferencesHandling = PreserveReferencesHandling.Objects, TypeNameHandling=TypeNameHandling.Objects });
        }

        private static void CheckTypeNames(string json)
        {
            JContainer root = JToken.Parse(json) as JContainer;
            // A scalar root has no properties to check.
            if (root == null)
                return;
            var binder = new Newtonsoft.Json.Serialization.DefaultSerializationBinder();
            foreach (JProperty property in root.Descendants().OfType<JProperty>().Where(p => p.Name == "$type").ToList())
            {
                string name = (string)property.Value;
                // Splits at the first comma outside square brackets, separating the type name from
                // the assembly name. Commas inside generic arguments are nested in brackets and
                // skipped. For example, "List`1[[T, A]], mscorlib" splits at the comma after "]]".
                int depth = 0, split = -1;
                for (int i = 0; i < name.Length && split < 0; i++)
                {
                    if (name[i] == '[') depth++;
                    else if (name[i] == ']') depth--;
                    else if (name[i] == ',' && depth == 0) split = i;
                }
                // With no top-level comma, the name is bound without an assembly.
                Type type = split < 0 ? binder.BindToType(null, name.Trim()) : binder.BindToType(name.Substring(split + 1).Trim(), name.Substring(0, split).Trim());
                if (!IsModelType(type))
                    throw new JsonSerializationException("Type '" + name + "' is not part of the packaging data model.");
            }
        }

        private static bool IsModelType(Type type)
        {
            // Arrays are judged by their element type. Closed generics are judged by their
            // definition and every type argument, so List<X> passes only if X does too.
            if (type.IsArray)
                return IsModelType(type.GetElementType());
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return IsModelType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsModelType);
            // Accepted types are those from this model's assembly, primitives, enums, a few common
            // value types, string, and generic collections from the assemblies that define List
            // and SortedSet.
            return type.Assembly == typeof(Output).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal) || type == typeof(DateTime) ||
                (type.Namespace == "System.Collections.Generic" && (type.Assembly == typeof(List<>).Assembly || type.Assembly == typeof(SortedSet<>).Assembly));
        }

        public void InitializeOutput()
        {
            // Sets the back references from each package class to its package types and items.
            // Input must already be set.
            foreach(PackageClass tmp in PackageClasses)
            {
                foreach (PackageType type in tmp.PackageTypes)
                    type.PackageClass = tmp;

                foreach (Item item in tmp.Items)
                    item.RequiredPacking = tmp;
            }
        }

        public void SetInput(InputData input)
        {
            Input = input;
            foreach (OutputPackage p in Packages)
            {
                // Replaces each package's deserialized type with the instance from input that has
                // the same ID. First throws if no ID matches.
                p.PackageType = input.PackageTypes.First(x => x.ID == p.PackageType.ID);
            }
        }
    }

    /// <summary>
    /// The output class corresponding to <see cref="AssignedPackage"/>.
    /// </summary>
    [DataContract]
    public class OutputAssignedPackage : AssignedPackage
    {
        [DataMember]
        public string ID;

        /// <summary>
        /// The value of the package's loaded goods.
        /// </summary>
        [DataMember]
        public int HandlingCosts;

        /// <summary>
        /// The size of the package in usage dimension 'length'.
        /// </summary>
        [DataMember]
        public int Length;

        /// <summary>
        /// The size of the package in usage dimension 'width'.
        /// </summary>
        [DataMember]
        public int Width;

        /// <summary>
        /// The size of the package in usage dimension 'height'.
        /// </summary>
        [DataMember]
        public int Height;

        /// <summary>
        /// The ground area of the package.
        /// </summary>
        [DataMember]
        public long GroundArea;

        /// <summary>
        /// The longside area of the package.
        /// </summary>
        [DataMember]
        public long LongsideArea;

        /// <summary>
        /// The broadside area of the package.
        /// </summary>
        [DataMember]
        public long BroadsideArea;

        /// <summary>
        /// The weight of the package and its loading.
        /// </summary>
        [DataMember]
        public int Weight;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OutputAssignedPackage() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ap">An AssignedPackage reference.</param>
        public OutputAssignedPackage(Solution s, AssignedPackage ap) : base(ap, ap.EnclosingPackageIndex)
        {
            // The sizes, areas, weight and costs are stored as a snapshot at construction. Later
            // changes to ap are not reflected.
            HandlingCosts = ap.GetHandlingCosts(s);
            Length = ap.GetLength(s);
            Width = ap.GetWidth(s);
            Height = ap.GetHeight(s);
            GroundArea = ap.GetGroundArea(s);
            LongsideArea = ap.GetLongsideArea(s);
            BroadsideArea = ap.GetBroadsideArea(s);
            Weight = ap.GetWeight(s);
        }
    }
    /// <summary>
    /// The output class corresponding to <see cref="Package"/>.
    /// </summary>
    [DataContract]
    public class OutputPackage : Package
    {
        /// <summary>
        /// The index of the OutputPackage. Used by the EnclosingPackageIndex of the output class 'OutputAssignedPackage'.
        /// </summary>
        [DataMember]
        public int OutputIndex;

        /// <summary>
        /// The difference between the package's maximum capacity and the amount of the loaded goods.
        /// </summary>
        [DataMember]
        public int IdleCapacity;

        /// <summary>
        /// The weight of the package and its loading.
        /// </summary>
        [DataMember]
        public int Weight;

        /// <summary>
        /// -1 if the package has not been assigned to a package, otherwise the index of the package.
        /// </summary>
        [DataMember]
        public int EnclosingPackageIndex;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OutputPackage() { }

        /// <summary>
		///  Constructor. 
		/// </summary>
		/// <param name="p">The reference on the actual package instance.</param>
		/// <param name="index">The index of the OutputPackage. Used by the EnclosingPackageIndex of the output class 'OutputAssignedPackage'.</param>
		/// <param name="enclosingIndex">-1 if the package has not been assigned to a package, otherwise the index of the package.</param>
		public OutputPackage(Solution s, Package p, int index, int enclosingIndex) 
        {
            // OutputIndex is the position used by the output's enclosing indices. Index keeps the
            // source package's Guid.
            OutputIndex = index;
            EnclosingPackageIndex = enclosingIndex;
			Index = p.Index;
            // The package's name in the output is its 1-based position there.
            ID = (index + 1).ToString();
            PackageType = p.PackageType;
            Orders = p.Orders;
            // Each assignment is converted through CreateOutputElement rather than shared with the
            // source package.
            Assignments = new List<IAssignableElement>(p.Assignments.Count());
            for (int i = 0; i < p.Assignments.Count(); i++)
                Assignments.Add(p.Assignments[i].CreateOutputElement(s));
            NrAssignments = p.NrAssignments;
            InvisibleAssignments = new List<IAssignableElement>(p.InvisibleAssignments.Count());
            for (int i = 0; i < p.InvisibleAssignments.Count(); i++)
                InvisibleAssignments.Add(p.InvisibleAssignments[i].CreateOutputElement(s));
            NrInvisibleAssignments = p.NrInvisibleAssignments;
            HandlingCosts = p.HandlingCosts;
            Voidage = p.Voidage;
			// Free space layers are copied element by element with Copy.
			FreeSpaces = new List<FreeSpaceLayer>(p.FreeSpaces.Count);
			for (int i = 0; i < p.FreeSpaces.Count; i++)
				FreeSpaces.Add(p.FreeSpaces[i].Copy());
            IdleCapacity = p.GetIdleCapacity(s);
            Weight = p.GetWeight(s);
        }
    }
}
