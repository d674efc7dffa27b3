namespace ValteMex.Licensing.Framework.LARW {
    using System.Diagnostics;
    using System.Web.Services;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CustomBinding_ILicensingWebservice", Namespace="http://tempuri.org/")]
    public class ActivationService : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private System.Threading.SendOrPostCallback ActivateLicensesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetLicensesOperationCompleted;

        /// <remarks/>
        public ActivationService() {
            this.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
            this.Url = "http://licensing.example/licensing/larw.svc/larw";
        }
        
        /// <remarks/>
        public event ActivateLicensesCompletedEventHandler ActivateLicensesCompleted;

        /// <remarks/>
        public event ResetLicensesCompletedEventHandler ResetLicensesCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingWebservice/ActivateLicenses", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicenseActivationResponse ActivateLicenses([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] LicenseActivationRequest activationRequest) {
            object[] results = this.Invoke("ActivateLicenses", new object[] {
                        activationRequest});
            return ((LicenseActivationResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginActivateLicenses(LicenseActivationRequest activationRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivateLicenses", new object[] {
                        activationRequest}, callback, asyncState);
        }

        /// <remarks/>
        public LicenseActivationResponse EndActivateLicenses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LicenseActivationResponse)(results[0]));
        }

        /// <remarks/>
        public void ActivateLicensesAsync(LicenseActivationRequest activationRequest) {
            this.ActivateLicensesAsync(activationRequest, null);
        }
        
        /// <remarks/>
        public void ActivateLicensesAsync(LicenseActivationRequest activationRequest, object userState) {
            if ((this.ActivateLicensesOperationCompleted == null)) {
                this.ActivateLicensesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateLicensesOperationCompleted);
            }
            this.InvokeAsync("ActivateLicenses", new object[] {
                        activationRequest}, this.ActivateLicensesOperationCompleted, userState);
        }
        
        private void OnActivateLicensesOperationCompleted(object arg) {
            if ((this.ActivateLicensesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateLicensesCompleted(this, new ActivateLicensesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingWebservice/ResetLicenses", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicenseResetResponse ResetLicenses([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] LicenseResetRequest resetRequest) {
            object[] results = this.Invoke("ResetLicenses", new object[] {
                        resetRequest});
            return ((LicenseResetResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginResetLicenses(LicenseResetRequest resetRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ResetLicenses", new object[] {
                        resetRequest}, callback, asyncState);
        }
        
        /// <remarks/>
        public LicenseResetResponse EndResetLicenses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LicenseResetResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ResetLicensesAsync(LicenseResetRequest resetRequest) {
            this.ResetLicensesAsync(resetRequest, null);
        }
        
        /// <remarks/>
        public void ResetLicensesAsync(LicenseResetRequest resetRequest, object userState) {
            if ((this.ResetLicensesOperationCompleted == null)) {
                this.ResetLicensesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnResetLicensesOperationCompleted);
            }
            this.InvokeAsync("ResetLicenses", new object[] {
                        resetRequest}, this.ResetLicensesOperationCompleted, userState);
        }
        
        private void OnResetLicensesOperationCompleted(object arg) {
            if ((this.ResetLicensesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ResetLicensesCompleted(this, new ResetLicensesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ValteMex.Licensing.ServiceCore.Contracts")]
    public class LicenseResetResponse {
        
        private string messageField;
        
        private LicenseResetResult[] resetResultsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public LicenseResetResult[] resetResults {
            get {
                return this.resetResultsField;
            }
            set {
                this.resetResultsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateLicensesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ActivateLicensesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public LicenseActivationResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LicenseActivationResponse)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResetLicensesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ResetLicensesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public LicenseResetResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LicenseResetResponse)(this.results[0]));
            }
        }
    }
}
