#pragma warning disable 1591

namespace ValteMex.Licensing.Framework.LARW {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using Microsoft.Web.Services3;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CustomBinding_ILicensingGen3Webservice", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseActivationRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseResetResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseResetRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseActivationResponse))]
    public class ActivationGen3Service : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private System.Threading.SendOrPostCallback ActivateLicensesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetLicensesOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckLicenseStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLicenseDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateRegistrationContactDetailsOperationCompleted;
        
        /// <remarks/>
        public event ActivateLicensesCompletedEventHandler ActivateLicensesCompleted;
        
        /// <remarks/>
        public event ResetLicensesGen3CompletedEventHandler ResetLicensesCompleted;
        
        /// <remarks/>
        public event CheckLicenseStatusCompletedEventHandler CheckLicenseStatusCompleted;
        
        /// <remarks/>
        public event GetLicenseDetailsCompletedEventHandler GetLicenseDetailsCompleted;
        
        /// <remarks/>
        public event UpdateRegistrationContactDetailsCompletedEventHandler UpdateRegistrationContactDetailsCompleted;
        
        /// <remarks/>
        public ActivationGen3Service() {
            this.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
            this.Url = "http://licenseserver.example/Licensing/larw3.svc/larw";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingGen3Webservice/ActivateLicenses", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicenseActivationGen3Response ActivateLicenses([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] LicenseActivationGen3Request activationRequest) {
            object[] results = this.Invoke("ActivateLicenses", new object[] {
                        activationRequest});
            return ((LicenseActivationGen3Response)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginActivateLicenses(LicenseActivationGen3Request activationRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivateLicenses", new object[] {
                        activationRequest}, callback, asyncState);
        }
        
        /// <remarks/>
        public LicenseActivationGen3Response EndActivateLicenses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LicenseActivationGen3Response)(results[0]));
        }

        /// <remarks/>
        public void ActivateLicensesAsync(LicenseActivationGen3Request activationRequest) {
            this.ActivateLicensesAsync(activationRequest, null);
        }
        
        /// <remarks/>
        public void ActivateLicensesAsync(LicenseActivationGen3Request activationRequest, object userState) {
            if ((this.ActivateLicensesOperationCompleted == null)) {
                this.ActivateLicensesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateLicensesOperationCompleted);
            }
            this.InvokeAsync("ActivateLicenses", new object[] {
                        activationRequest}, this.ActivateLicensesOperationCompleted, userState);
        }
        
        private new void OnActivateLicensesOperationCompleted(object arg) {
            if ((this.ActivateLicensesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateLicensesCompleted(this, new ActivateLicensesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingGen3Webservice/ResetLicenses", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicenseResetGen3Response ResetLicenses([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] LicenseResetGen3Request resetRequest) {
            object[] results = this.Invoke("ResetLicenses", new object[] {
                        resetRequest});
            return ((LicenseResetGen3Response)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginResetLicenses(LicenseResetGen3Request resetRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ResetLicenses", new object[] {
                        resetRequest}, callback, asyncState);
        }
        
        /// <remarks/>
        public LicenseResetGen3Response EndResetLicenses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LicenseResetGen3Response)(results[0]));
        }
        
        /// <remarks/>
        public void ResetLicensesAsync(LicenseResetGen3Request resetRequest) {
            this.ResetLicensesAsync(resetRequest, null);
        }
        
        /// <remarks/>
        public void ResetLicensesAsync(LicenseResetGen3Request resetRequest, object userState) {
            if ((this.ResetLicensesOperationCompleted == null)) {
                this.ResetLicensesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnResetLicensesOperationCompleted);
            }
            this.InvokeAsync("ResetLicenses", new object[] {
                        resetRequest}, this.ResetLicensesOperationCompleted, userState);
        }
        
        private new void OnResetLicensesOperationCompleted(object arg) {
            if ((this.ResetLicensesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ResetLicensesCompleted(this, new ResetLicensesGen3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingGen3Webservice/CheckLicenseStatus", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicenseStatusGen3Response CheckLicenseStatus([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] LicenseStatusGen3Request statusRequest) {
            object[] results = this.Invoke("CheckLicenseStatus", new object[] {
                        statusRequest});
            return ((LicenseStatusGen3Response)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginCheckLicenseStatus(LicenseStatusGen3Request statusRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckLicenseStatus", new object[] {
                        statusRequest}, callback, asyncState);
        }
        
        /// <remarks/>
        public LicenseStatusGen3Response EndCheckLicenseStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LicenseStatusGen3Response)(results[0]));
        }
        
        /// <remarks/>
        public void CheckLicenseStatusAsync(LicenseStatusGen3Request statusRequest) {
            this.CheckLicenseStatusAsync(statusRequest, null);
        }
        
        /// <remarks/>
        public void CheckLicenseStatusAsync(LicenseStatusGen3Request statusRequest, object userState) {
            if ((this.CheckLicenseStatusOperationCompleted == null)) {
                this.CheckLicenseStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckLicenseStatusOperationCompleted);
            }
            this.InvokeAsync("CheckLicenseStatus", new object[] {
                        statusRequest}, this.CheckLicenseStatusOperationCompleted, userState);
        }
        
        private new void OnCheckLicenseStatusOperationCompleted(object arg) {
            if ((this.CheckLicenseStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckLicenseStatusCompleted(this, new CheckLicenseStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingGen3Webservice/GetLicenseDetails", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LicenseDetailGen3Response GetLicenseDetails([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] LicenseDetailGen3Request detailRequest) {
            object[] results = this.Invoke("GetLicenseDetails", new object[] {
                        detailRequest});
            return ((LicenseDetailGen3Response)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetLicenseDetails(LicenseDetailGen3Request detailRequest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseDetails", new object[] {
                        detailRequest}, callback, asyncState);
        }
        
        /// <remarks/>
        public LicenseDetailGen3Response EndGetLicenseDetails(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LicenseDetailGen3Response)(results[0]));
        }
        
        /// <remarks/>
        public void GetLicenseDetailsAsync(LicenseDetailGen3Request detailRequest) {
            this.GetLicenseDetailsAsync(detailRequest, null);
        }
        
        /// <remarks/>
        public void GetLicenseDetailsAsync(LicenseDetailGen3Request detailRequest, object userState) {
            if ((this.GetLicenseDetailsOperationCompleted == null)) {
                this.GetLicenseDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLicenseDetailsOperationCompleted);
            }
            this.InvokeAsync("GetLicenseDetails", new object[] {
                        detailRequest}, this.GetLicenseDetailsOperationCompleted, userState);
        }
        
        private new void OnGetLicenseDetailsOperationCompleted(object arg) {
            if ((this.GetLicenseDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLicenseDetailsCompleted(this, new GetLicenseDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ILicensingGen3Webservice/UpdateRegistrationContactDetails", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UpdateContactDetailsGen3Response UpdateRegistrationContactDetails([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] UpdateContactDetailsGen3Request request) {
            object[] results = this.Invoke("UpdateRegistrationContactDetails", new object[] {
                        request});
            return ((UpdateContactDetailsGen3Response)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateRegistrationContactDetails(UpdateContactDetailsGen3Request request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateRegistrationContactDetails", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public UpdateContactDetailsGen3Response EndUpdateRegistrationContactDetails(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateContactDetailsGen3Response)(results[0]));
        }

        /// <remarks/>
        public void UpdateRegistrationContactDetailsAsync(UpdateContactDetailsGen3Request request) {
            this.UpdateRegistrationContactDetailsAsync(request, null);
        }
        
        /// <remarks/>
        public void UpdateRegistrationContactDetailsAsync(UpdateContactDetailsGen3Request request, object userState) {
            if ((this.UpdateRegistrationContactDetailsOperationCompleted == null)) {
                this.UpdateRegistrationContactDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateRegistrationContactDetailsOperationCompleted);
            }
            this.InvokeAsync("UpdateRegistrationContactDetails", new object[] {
                        request}, this.UpdateRegistrationContactDetailsOperationCompleted, userState);
        }
        
        private new void OnUpdateRegistrationContactDetailsOperationCompleted(object arg) {
            if ((this.UpdateRegistrationContactDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateRegistrationContactDetailsCompleted(this, new UpdateRegistrationContactDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}


#pragma warning restore 1591
