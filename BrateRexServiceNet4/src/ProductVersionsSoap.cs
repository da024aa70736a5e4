namespace BrateRex.ServiceNet4 {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute(@"System.ServiceModel", @"4.0.0.0")] 
	[System.ServiceModel.ServiceContractAttribute(Namespace=@"http://melbenor.example/Utilities", ConfigurationName = "ServiceNet4.ProductVersionsSoap")]
	public interface ProductVersionsSoap {
		
		[System.ServiceModel.OperationContractAttribute(Action=@"http://melbenor.example/Utilities/GetAllProductVersions", ReplyAction="*")]
		GetAllProductVersionsResponse GetAllProductVersions(GetAllProductVersionsRequest request);
		
		[System.ServiceModel.OperationContractAttribute(Action=@"http://melbenor.example/Utilities/GetProductVersionInfo", ReplyAction="*")]
		GetProductVersionInfoResponse GetProductVersionInfo(GetProductVersionInfoRequest request);
		
		[System.ServiceModel.OperationContractAttribute(Action=@"http://melbenor.example/Utilities/GetCurrentProductVersions", ReplyAction="*")]
		GetCurrentProductVersionsResponse GetCurrentProductVersions(GetCurrentProductVersionsRequest request);
	}
}
