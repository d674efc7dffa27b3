/*
 * Describes a kind of notification: its type name, owning module, caption, details URL and
 * caption, icon, description, display mode, dismiss-button options and required roles. The shorter
 * constructor leaves the dismiss-button settings at their defaults (null text, HideDismissButton
 * false). The longer constructor chains to the shorter one and then sets those two settings.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name="NotificationItemType", Namespace = Definitions.Namespace)]
    public class NotificationItemType
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public string TypeName { get; set; }
        
        [DataMember]
        public string Module { get; set; }
        
        [DataMember]
        public string Caption { get; set; }
        
        [DataMember]
        public string DetailsUrl { get; set; }

        [DataMember]
        public string DetailsCaption { get; set; }

        [DataMember]
        public string Icon { get; set; }
        
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public NotificationTypeDisplayAs DisplayAs { get; set; }

        [DataMember]
        public string CustomDismissButtonText { get; set; }

        [DataMember]
        public bool HideDismissButton { get; set; }

        /// <summary>
        /// May be null or empty, since neither constructor checks it. The constructor stores the
        /// caller's array reference as given.
        /// </summary>
        [DataMember]
        public Roles[] RequiredRoles { get; set; }

        /// <summary>
        /// The explicit values start at 1, so this enum's default value of 0 matches no named role.
        /// </summary>
        public enum Roles
        {
            Administrator=1,
            NodeManagement=2,
            Customization=3,
            EventClear=4,
            ManageReports=5
        }

        private NotificationItemType() { } // For using in serialization purposes

        /// <summary>
        /// The url argument becomes DetailsUrl and moduleName becomes Module.
        /// CustomDismissButtonText and HideDismissButton are not set here.
        /// </summary>
        public NotificationItemType(Guid id, string typeName, string moduleName, string caption, string url, string detailsCaption, string icon, string description,
            NotificationTypeDisplayAs displayAs, 
            Roles[] requiredRoles
            )
        {
            Id = id;
            TypeName = typeName;
            Module = moduleName;
            Caption = caption;
            DetailsUrl = url;
            DetailsCaption = detailsCaption;
            Icon = icon;
            Description = description;
            DisplayAs = displayAs;
            RequiredRoles = requiredRoles;
        }
        
        public NotificationItemType(Guid id, string typeName, string moduleName, string caption, string url, string detailsCaption, string icon, string description,
            NotificationTypeDisplayAs displayAs,
            Roles[] requiredRoles,
            string customDismissButtonText, bool hideDismissButton) : this(id, typeName, moduleName, caption, url, detailsCaption, icon, description, displayAs, requiredRoles)
        {
            CustomDismissButtonText = customDismissButtonText;
            HideDismissButton = hideDismissButton;
        }

        /// <summary>
        /// Returns TypeName alone, so the result is null when no type name was set.
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }
    }
}
