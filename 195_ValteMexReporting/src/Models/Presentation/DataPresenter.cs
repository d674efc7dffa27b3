using System.Runtime.Serialization;
using P = ValteMex.Reporting.Models;
using D = ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Models.Presentation
{
    /// <summary>
    /// Serializable representation of a presenter instance
    /// </summary>
    [DataContract]
    public class DataPresenter
    {
        /// <summary>
        /// Refer to documentation PresenterDeclaration.displayName
        /// </summary>
        [DataMember]
        public string PresenterId { get; set; }

        /// <summary>
        /// Expected to be a token that can find resource
        /// </summary>
        [DataMember]
        public string DisplayNameToken { get; set; }

        /// <summary>
        /// Expected to be a token that can find resource
        /// </summary>
        [DataMember]
        public string CategoryToken { get; set; }

        /// <summary>
        /// String that identifies an external class from which an instance can be created.
        /// The form is AssemblyFilename#TypeString, for example "test.dll#test.TestPresenter"
        /// </summary>
        [DataMember]
        public string CodeBase { get; set; }

        /// <summary>
        /// Configuration specific for the presenter
        /// </summary>
        [DataMember]
        public D.ContextValue[] Config { get; set; }

        /// <summary>
        /// The actual implementation instance of the presenter
        /// </summary>
        public IDataPresenterFactory Factory { get; internal set; }
    }

    /// <summary>
    /// Serializable reference to a specific presenter instance
    /// </summary>
    [DataContract]
    public class PresenterRef
    {
        /// <summary>
        /// Refers to <see cref="DataPresenter.PresenterId"/>
        /// </summary>
        [DataMember]
        public string PresenterId { get; set; }

        /// <summary>
        /// Instance specific configuration values. Overrides corresponding values in <see cref="DataPresenter.Config"/>
        /// </summary>
        [DataMember]
        public D.ContextValue[] Values { get; set; }
    }
}
