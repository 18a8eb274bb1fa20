/*
 * XmlSerializer mapping for a MAP-event-report document: a root with a version attribute and one
 * event element. The event's type, handle, folder, old folder and message type are read from
 * attributes with those lower-case names.
 */
using System;
using System.Xml.Serialization;

namespace SyreVan.GridPhone.ObexFramework
{
    [Serializable]
    [XmlRoot("MAP-event-report", Namespace = "", IsNullable = false)]
    [XmlType(AnonymousType = true)]
    public class ObexMAPEventReport
    {
        [XmlElement("event")]
        public ObexMAPEvent Event { get; set; }

        [XmlAttribute] public decimal Version { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ObexMAPEvent
    {
        [XmlAttribute("type")] public string Type { get; set; }

        [XmlAttribute("handle")] public string Handle { get; set; }

        [XmlAttribute("folder")] public string Folder { get; set; }

        [XmlAttribute("old_folder")] public string OldFolder { get; set; }

        [XmlAttribute("msg_type")] public string MsgType { get; set; }
    }
}
