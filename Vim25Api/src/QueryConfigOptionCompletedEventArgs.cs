namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryConfigOptionCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryConfigOptionCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array without copying; the exception, cancel flag and user state are
        /// handed to the base class.
        /// </summary>
        internal QueryConfigOptionCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryConfigOptionCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.VirtualMachineConfigOption Result {
            get {
                // This comes before the index, so a failed or cancelled call throws here and no
                // reply is read from it.
                this.RaiseExceptionIfNecessary();
                // Only the first element is used. A null element comes back as null.
                return ((global::Vim25Api.VirtualMachineConfigOption)(this.results[0]));
            }
        }
    }
}
