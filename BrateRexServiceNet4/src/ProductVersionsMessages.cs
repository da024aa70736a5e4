/*
 * Defines the wrapped WCF message contracts for three operations of the Utilities service: listing
 * all product versions, getting one product's version information by name, and listing the current
 * version of each product. Each operation has a request and a response class. With IsWrapped set,
 * the body members are written inside an element named by WrapperName in the shared namespace, so
 * a response carries its one result element inside its GetXxxResponse element. The two list
 * requests have no body members, so they send only their empty wrapper element.
 */
namespace BrateRex.ServiceNet4 {
	
	
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetAllProductVersions", WrapperNamespace="http://melbenor.example/Utilities", IsWrapped=true)]
	public partial class GetAllProductVersionsRequest {
		
		public GetAllProductVersionsRequest() {
		}
	}
	
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetAllProductVersionsResponse", WrapperNamespace="http://melbenor.example/Utilities", IsWrapped=true)]
	public partial class GetAllProductVersionsResponse {
		
		/// <summary>Every released version, as "product version".</summary>
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://melbenor.example/Utilities", Order=0)]
		public string[] GetAllProductVersionsResult;
		
		public GetAllProductVersionsResponse() {
		}
		
		/// <summary>
		/// Stores the caller's array reference as the result without copying it, so later changes
		/// to that array show in the message built from this object.
		/// </summary>
		public GetAllProductVersionsResponse(string[] GetAllProductVersionsResult) {
			this.GetAllProductVersionsResult = GetAllProductVersionsResult;
		}
	}
	
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetProductVersionInfo", WrapperNamespace="http://melbenor.example/Utilities", IsWrapped=true)]
	public partial class GetProductVersionInfoRequest {
		
		/// <summary>
		/// Order 0 makes this the first and only body member, so for a product name the body is a
		/// GetProductVersionInfo element holding one productName element in the same namespace.
		/// </summary>
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://melbenor.example/Utilities", Order=0)]
		public string productName;
		
		public GetProductVersionInfoRequest() {
		}
		
		/// <summary>
		/// Sets the single body member; a null name is stored as it is.
		/// </summary>
		public GetProductVersionInfoRequest(string productName) {
			this.productName = productName;
		}
	}
	
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetProductVersionInfoResponse", WrapperNamespace="http://melbenor.example/Utilities", IsWrapped=true)]
	public partial class GetProductVersionInfoResponse {
		
		/// <summary>The newest version of the product with its release date and notes; empty for an unknown product.</summary>
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://melbenor.example/Utilities", Order=0)]
		public string GetProductVersionInfoResult;
		
		public GetProductVersionInfoResponse() {
		}
		
		public GetProductVersionInfoResponse(string GetProductVersionInfoResult) {
			this.GetProductVersionInfoResult = GetProductVersionInfoResult;
		}
	}
	
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetCurrentProductVersions", WrapperNamespace="http://melbenor.example/Utilities", IsWrapped=true)]
	public partial class GetCurrentProductVersionsRequest {
		
		public GetCurrentProductVersionsRequest() {
		}
	}
	
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetCurrentProductVersionsResponse", WrapperNamespace="http://melbenor.example/Utilities", IsWrapped=true)]
	public partial class GetCurrentProductVersionsResponse {
		
		/// <summary>The newest version of each product.</summary>
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://melbenor.example/Utilities", Order=0)]
		public string[] GetCurrentProductVersionsResult;
		
		public GetCurrentProductVersionsResponse() {
		}
		
		public GetCurrentProductVersionsResponse(string[] GetCurrentProductVersionsResult) {
			this.GetCurrentProductVersionsResult = GetCurrentProductVersionsResult;
		}
	}
}
