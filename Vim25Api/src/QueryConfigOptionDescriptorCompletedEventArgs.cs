namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryConfigOptionDescriptorCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryConfigOptionDescriptorCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the array reference as passed. The base class receives the error and cancel state
        /// and checks them on every read of Result.
        /// </summary>
        internal QueryConfigOptionDescriptorCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryConfigOptionDescriptorCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.VirtualMachineConfigOptionDescriptor[] Result {
            get {
                // Runs first, so a failed call surfaces as TargetInvocationException and a
                // cancelled one as InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // The array in element zero is returned as it stands; a null element yields null,
                // not an empty array.
                return ((global::Vim25Api.VirtualMachineConfigOptionDescriptor[])(this.results[0]));
            }
        }
    }
}
