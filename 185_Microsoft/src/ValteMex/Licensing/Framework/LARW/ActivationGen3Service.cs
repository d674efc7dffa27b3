using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Messaging;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace ValteMex.Licensing.Framework.LARW
{
	[GeneratedCode("wsdl", "2.0.50727.3038")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "CustomBinding_ILicensingGen3Webservice", Namespace = "http://tempuri.org/")]
	[XmlInclude(typeof(LicenseResetRequest))]
	[XmlInclude(typeof(LicenseActivationResponse))]
	[XmlInclude(typeof(LicenseActivationRequest))]
	[XmlInclude(typeof(LicenseResetResponse))]
	public class ActivationGen3Service : WebServicesClientProtocol
	{
		private SendOrPostCallback ActivateLicensesOperationCompleted;
		private SendOrPostCallback ResetLicensesOperationCompleted;
		private SendOrPostCallback CheckLicenseStatusOperationCompleted;
		private SendOrPostCallback GetLicenseDetailsOperationCompleted;
		private SendOrPostCallback UpdateRegistrationContactDetailsOperationCompleted;

		public event ActivateLicensesCompletedEventHandler ActivateLicensesCompleted;

		public event ResetLicensesGen3CompletedEventHandler ResetLicensesCompleted;

		public event CheckLicenseStatusCompletedEventHandler CheckLicenseStatusCompleted;

		public event GetLicenseDetailsCompletedEventHandler GetLicenseDetailsCompleted;

		public event UpdateRegistrationContactDetailsCompletedEventHandler UpdateRegistrationContactDetailsCompleted;

		public ActivationGen3Service()
		{
			SoapVersion = SoapProtocolVersion.Soap12;
			Url = "http://licenseserver.example/Licensing/larw3.svc/larw";
		}

		[SoapDocumentMethod("http://tempuri.org/ILicensingGen3Webservice/ActivateLicenses", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement(IsNullable = true)]
		public LicenseActivationGen3Response ActivateLicenses([XmlElement(IsNullable = true)] LicenseActivationGen3Request activationRequest)
		{
			object[] array = Invoke("ActivateLicenses", new object[1]
			{
				activationRequest
			});
			return (LicenseActivationGen3Response)array[0];
		}

		public IAsyncResult BeginActivateLicenses(LicenseActivationGen3Request activationRequest, AsyncCallback callback, object asyncState)
		{
			return BeginInvoke("ActivateLicenses", new object[1]
			{
				activationRequest
			}, callback, asyncState);
		}

		public LicenseActivationGen3Response EndActivateLicenses(IAsyncResult asyncResult)
		{
			object[] array = EndInvoke(asyncResult);
			return (LicenseActivationGen3Response)array[0];
		}

		public void ActivateLicensesAsync(LicenseActivationGen3Request activationRequest)
		{
			ActivateLicensesAsync(activationRequest, null);
		}

		public void ActivateLicensesAsync(LicenseActivationGen3Request activationRequest, object userState)
		{
			if (ActivateLicensesOperationCompleted == null)
			{
				ActivateLicensesOperationCompleted = OnActivateLicensesOperationCompleted;
			}
			InvokeAsync("ActivateLicenses", new object[1]
			{
				activationRequest
			}, ActivateLicensesOperationCompleted, userState);
		}

		private void OnActivateLicensesOperationCompleted(object arg)
		{
			if (this.ActivateLicensesCompleted != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				this.ActivateLicensesCompleted(this, new ActivateLicensesCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		[SoapDocumentMethod("http://tempuri.org/ILicensingGen3Webservice/ResetLicenses", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement(IsNullable = true)]
		public LicenseResetGen3Response ResetLicenses([XmlElement(IsNullable = true)] LicenseResetGen3Request resetRequest)
		{
			object[] array = Invoke("ResetLicenses", new object[1]
			{
				resetRequest
			});
			return (LicenseResetGen3Response)array[0];
		}

		public IAsyncResult BeginResetLicenses(LicenseResetGen3Request resetRequest, AsyncCallback callback, object asyncState)
		{
			return BeginInvoke("ResetLicenses", new object[1]
			{
				resetRequest
			}, callback, asyncState);
		}

		public LicenseResetGen3Response EndResetLicenses(IAsyncResult asyncResult)
		{
			object[] array = EndInvoke(asyncResult);
			return (LicenseResetGen3Response)array[0];
		}

		public void ResetLicensesAsync(LicenseResetGen3Request resetRequest)
		{
			ResetLicensesAsync(resetRequest, null);
		}

		public void ResetLicensesAsync(LicenseResetGen3Request resetRequest, object userState)
		{
			if (ResetLicensesOperationCompleted == null)
			{
				ResetLicensesOperationCompleted = OnResetLicensesOperationCompleted;
			}
			InvokeAsync("ResetLicenses", new object[1]
			{
				resetRequest
			}, ResetLicensesOperationCompleted, userState);
		}

		private void OnResetLicensesOperationCompleted(object arg)
		{
			if (this.ResetLicensesCompleted != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				this.ResetLicensesCompleted(this, new ResetLicensesGen3CompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		[SoapDocumentMethod("http://tempuri.org/ILicensingGen3Webservice/CheckLicenseStatus", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement(IsNullable = true)]
		public LicenseStatusGen3Response CheckLicenseStatus([XmlElement(IsNullable = true)] LicenseStatusGen3Request statusRequest)
		{
			object[] array = Invoke("CheckLicenseStatus", new object[1]
			{
				statusRequest
			});
			return (LicenseStatusGen3Response)array[0];
		}

		public IAsyncResult BeginCheckLicenseStatus(LicenseStatusGen3Request statusRequest, AsyncCallback callback, object asyncState)
		{
			return BeginInvoke("CheckLicenseStatus", new object[1]
			{
				statusRequest
			}, callback, asyncState);
		}

		public LicenseStatusGen3Response EndCheckLicenseStatus(IAsyncResult asyncResult)
		{
			object[] array = EndInvoke(asyncResult);
			return (LicenseStatusGen3Response)array[0];
		}

		public void CheckLicenseStatusAsync(LicenseStatusGen3Request statusRequest)
		{
			CheckLicenseStatusAsync(statusRequest, null);
		}

		public void CheckLicenseStatusAsync(LicenseStatusGen3Request statusRequest, object userState)
		{
			if (CheckLicenseStatusOperationCompleted == null)
			{
				CheckLicenseStatusOperationCompleted = OnCheckLicenseStatusOperationCompleted;
			}
			InvokeAsync("CheckLicenseStatus", new object[1]
			{
				statusRequest
			}, CheckLicenseStatusOperationCompleted, userState);
		}

		private void OnCheckLicenseStatusOperationCompleted(object arg)
		{
			if (this.CheckLicenseStatusCompleted != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				this.CheckLicenseStatusCompleted(this, new CheckLicenseStatusCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		[SoapDocumentMethod("http://tempuri.org/ILicensingGen3Webservice/GetLicenseDetails", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement(IsNullable = true)]
		public LicenseDetailGen3Response GetLicenseDetails([XmlElement(IsNullable = true)] LicenseDetailGen3Request detailRequest)
		{
			object[] array = Invoke("GetLicenseDetails", new object[1]
			{
				detailRequest
			});
			return (LicenseDetailGen3Response)array[0];
		}

		public IAsyncResult BeginGetLicenseDetails(LicenseDetailGen3Request detailRequest, AsyncCallback callback, object asyncState)
		{
			return BeginInvoke("GetLicenseDetails", new object[1]
			{
				detailRequest
			}, callback, asyncState);
		}

		public LicenseDetailGen3Response EndGetLicenseDetails(IAsyncResult asyncResult)
		{
			object[] array = EndInvoke(asyncResult);
			return (LicenseDetailGen3Response)array[0];
		}

		public void GetLicenseDetailsAsync(LicenseDetailGen3Request detailRequest)
		{
			GetLicenseDetailsAsync(detailRequest, null);
		}

		public void GetLicenseDetailsAsync(LicenseDetailGen3Request detailRequest, object userState)
		{
			if (GetLicenseDetailsOperationCompleted == null)
			{
				GetLicenseDetailsOperationCompleted = OnGetLicenseDetailsOperationCompleted;
			}
			InvokeAsync("GetLicenseDetails", new object[1]
			{
				detailRequest
			}, GetLicenseDetailsOperationCompleted, userState);
		}

		private void OnGetLicenseDetailsOperationCompleted(object arg)
		{
			if (this.GetLicenseDetailsCompleted != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				this.GetLicenseDetailsCompleted(this, new GetLicenseDetailsCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		[SoapDocumentMethod("http://tempuri.org/ILicensingGen3Webservice/UpdateRegistrationContactDetails", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement(IsNullable = true)]
		public UpdateContactDetailsGen3Response UpdateRegistrationContactDetails([XmlElement(IsNullable = true)] UpdateContactDetailsGen3Request request)
		{
			object[] array = Invoke("UpdateRegistrationContactDetails", new object[1]
			{
				request
			});
			return (UpdateContactDetailsGen3Response)array[0];
		}

		public IAsyncResult BeginUpdateRegistrationContactDetails(UpdateContactDetailsGen3Request request, AsyncCallback callback, object asyncState)
		{
			return BeginInvoke("UpdateRegistrationContactDetails", new object[1]
			{
				request
			}, callback, asyncState);
		}

		public UpdateContactDetailsGen3Response EndUpdateRegistrationContactDetails(IAsyncResult asyncResult)
		{
			object[] array = EndInvoke(asyncResult);
			return (UpdateContactDetailsGen3Response)array[0];
		}

		public void UpdateRegistrationContactDetailsAsync(UpdateContactDetailsGen3Request request)
		{
			UpdateRegistrationContactDetailsAsync(request, null);
		}

		public void UpdateRegistrationContactDetailsAsync(UpdateContactDetailsGen3Request request, object userState)
		{
			if (UpdateRegistrationContactDetailsOperationCompleted == null)
			{
				UpdateRegistrationContactDetailsOperationCompleted = OnUpdateRegistrationContactDetailsOperationCompleted;
			}
			InvokeAsync("UpdateRegistrationContactDetails", new object[1]
			{
				request
			}, UpdateRegistrationContactDetailsOperationCompleted, userState);
		}

		private void OnUpdateRegistrationContactDetailsOperationCompleted(object arg)
		{
			if (this.UpdateRegistrationContactDetailsCompleted != null)
			{
				InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
				this.UpdateRegistrationContactDetailsCompleted(this, new UpdateRegistrationContactDetailsCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
			}
		}

		public new void CancelAsync(object userState)
		{
			base.CancelAsync(userState);
		}
	}
}
