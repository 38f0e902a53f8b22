using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage
{
    /// <summary>
    /// The attribute set of a kind of stored object: the template of an order type, the package template of a
    /// project or a user attribute template.
    /// </summary>
    public class ObjTemplate
    {
        public int Id { get; set; }
        public ICollection<AttTemplate> Attributes { get; set; } = new List<AttTemplate>();
    }

    public class AttTemplate
    {
        public int Id { get; set; }
        public int ObjTemplateId { get; set; }
        public ObjTemplate ObjTemplate { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public AttributeType Type { get; set; }
        public bool IsRequired { get; set; }
        public bool IsHidden { get; set; }
        public string DefaultValue { get; set; }
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Name of the dictionary a list attribute chooses its values from.
        /// </summary>
        public string Domain { get; set; }
    }

    public enum AttributeType
    {
        String,
        Text,
        Number,
        Date,
        Boolean,
        List,
        User
    }

    public class DataDictionary
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ICollection<DataDictionaryValue> Values { get; set; } = new List<DataDictionaryValue>();
    }

    public class DataDictionaryValue
    {
        public int Id { get; set; }
        public int DataDictionaryId { get; set; }
        public string Value { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class UserAttributesTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ObjTemplateId { get; set; }
        public ObjTemplate ObjTemplate { get; set; }
    }
}
