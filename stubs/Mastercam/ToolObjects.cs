// Stand-in for Mastercam: the tool library objects of Cnc.Tool.Interop that the add-in builds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cnc.Tool.Interop
{
    /// <summary>
    /// Base of every object in a tool library; each has an ID, new at creation.
    /// </summary>
    [Serializable]
    public abstract class TlObject
    {
        private Guid id = Guid.NewGuid();

        public Guid GetID()
        {
            return id;
        }

        public void SetID(Guid id)
        {
            this.id = id;
        }

        public void ResetIDs()
        {
            id = Guid.NewGuid();
        }

        /// <summary>
        /// A deep copy of this object, its ID included.
        /// </summary>
        protected T DeepCopy<T>() where T : TlObject
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }

    [Serializable]
    public class TlManufacturer : TlObject
    {
        public string Name { get; set; }
    }

    public enum TlDisplayType
    {
        Parametric,
        Custom
    }

    /// <summary>
    /// The tool types; other ints stand for other types.
    /// </summary>
    public enum MCToolType
    {
        EndMill,
        FormMill
    }

    [Serializable]
    public class TlTool : TlObject
    {
        public int ToolNumber { get; set; }

        public string Name { get; set; }

        public TlManufacturer Manufacturer { get; set; }

        public TlProfile StoredProfile { get; set; } = new TlProfile();

        public bool IsCustom { get; set; }

        /// <summary>
        /// The stand-in draws no tools, so the display type is not kept.
        /// </summary>
        public void SetDisplayType(TlDisplayType displayType)
        {
        }
    }

    [Serializable]
    public class TlToolMill : TlTool
    {
        /// <summary>
        /// Kept by GetMCToolType and SetMCToolType, not by a property, so Json.NET does not write it.
        /// </summary>
        private MCToolType toolType;

        public string MfgToolCode { get; set; }

        public string GeometryFile { get; set; }

        public bool IsMetric { get; set; }

        public double OverallDiameter { get; set; }

        public double OverallLength { get; set; }

        public double FluteLength { get; set; }

        public MCToolType GetMCToolType()
        {
            return toolType;
        }

        public void SetMCToolType(MCToolType toolType)
        {
            this.toolType = toolType;
        }

        public TlToolMill Clone()
        {
            return DeepCopy<TlToolMill>();
        }
    }

    [Serializable]
    public class TlHolderSegment
    {
        public double m_Height;
        public double m_BottomWidth;
        public double m_TopWidth;
    }

    public enum UpperConnectionType
    {
        None,
        BT,
        DV,
        CAT,
        ISO,
        HSK,
        Capto,
        OD,
        KM
    }

    public enum LowerConnectionType
    {
        ID,
        OD,
        Chuck,
        ER,
        DA,
        SYOZ,
        EOC
    }

    public enum TlGraphicsFileFormat
    {
        Step214
    }

    [Serializable]
    public class TlGraphicsFile
    {
        public byte[] FileData { get; set; }

        public TlGraphicsFileFormat FileFormat { get; set; }
    }

    [Serializable]
    public class TlHolder : TlObject
    {
        /// <summary>
        /// Null until SetSegments is called; the segments then come from the stored profile.
        /// </summary>
        private List<TlHolderSegment> segments;

        public string Name { get; set; }

        public string CatalogID { get; set; }

        public string Description { get; set; }

        public TlManufacturer Manufacturer { get; set; }

        public string UpperConnectionSize { get; set; }

        public string LowerConnectionSize { get; set; }

        public UpperConnectionType UpperConnectionType { get; set; }

        public LowerConnectionType LowerConnectionType { get; set; }

        public bool IsMetric { get; set; }

        public bool ThruCoolant { get; set; }

        public TlProfile StoredProfile { get; set; } = new TlProfile();

        public TlGraphicsFile ModelFile { get; set; }

        /// <summary>
        /// The segments set last or, when none were set, one per profile segment in profile order:
        /// its Y extent as height and twice its X at its lower and upper end as widths.
        /// </summary>
        public List<TlHolderSegment> GetSegments()
        {
            if (segments != null)
            {
                return segments;
            }
            return StoredProfile.GetProfileSegments().Select(s => new TlHolderSegment
            {
                m_Height = Math.Abs(s.EndY - s.StartY),
                m_BottomWidth = 2 * (s.StartY <= s.EndY ? s.StartX : s.EndX),
                m_TopWidth = 2 * (s.StartY <= s.EndY ? s.EndX : s.StartX)
            }).ToList();
        }

        public void SetSegments(List<TlHolderSegment> segments)
        {
            this.segments = segments;
        }

        public TlHolder Clone()
        {
            return DeepCopy<TlHolder>();
        }
    }

    /// <summary>
    /// The placement of a holder on its parent; the stand-in places nothing, so it has no members.
    /// </summary>
    [Serializable]
    public class TransformationMatrix
    {
    }

    /// <summary>
    /// Holders stacked on each other.
    /// </summary>
    [Serializable]
    public class TlHolderComposite : TlObject
    {
        private readonly List<Tuple<Guid, TlHolder, double>> holders = new List<Tuple<Guid, TlHolder, double>>();

        /// <summary>
        /// Each holder with its parent's ID and its offset, in the order they were added.
        /// </summary>
        public IReadOnlyList<Tuple<Guid, TlHolder, double>> Holders => holders;

        public void AddHolder(Guid parent, TlHolder holder, TransformationMatrix translation, TransformationMatrix rotation, TransformationMatrix scale, double offset)
        {
            holders.Add(Tuple.Create(parent, holder, offset));
        }
    }

    [Serializable]
    public class TlAssembly : TlObject
    {
        public string Name { get; set; }

        public int ToolNumber { get; set; }

        public TlToolMill MainTool { get; set; }

        /// <summary>
        /// A TlHolder or a TlHolderComposite.
        /// </summary>
        public TlObject MainHolder { get; set; }

        /// <summary>
        /// The projection that UpdateToolProjection set last.
        /// </summary>
        public double ToolProjection { get; private set; }

        /// <summary>
        /// The stand-in has no active assembly, so nothing is kept.
        /// </summary>
        public void SetAsDefaultAssembly(bool isDefault)
        {
        }

        public void UpdateToolProjection(double projection, bool keepGaugeLength)
        {
            ToolProjection = projection;
        }
    }

    public interface ITlAssemblyItemFactory
    {
        TlHolder CreateMillHolder(bool addToLibrary);
    }

    public interface ITlAssemblyFactory
    {
        TlAssembly Create(MCToolType toolType, bool addToLibrary);
    }

    /// <summary>
    /// Creates the library's factories.
    /// </summary>
    public static class FactoryMethods
    {
        public static ITlAssemblyItemFactory CreateITlAssemblyItemFactory()
        {
            return new AssemblyItemFactory();
        }

        public static ITlAssemblyFactory CreateITlAssemblyFactory()
        {
            return new AssemblyFactory();
        }

        private class AssemblyItemFactory : ITlAssemblyItemFactory
        {
            public TlHolder CreateMillHolder(bool addToLibrary)
            {
                return new TlHolder();
            }
        }

        private class AssemblyFactory : ITlAssemblyFactory
        {
            public TlAssembly Create(MCToolType toolType, bool addToLibrary)
            {
                TlToolMill tool = new TlToolMill();
                tool.SetMCToolType(toolType);
                return new TlAssembly { MainTool = tool };
            }
        }
    }
}
