namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='FindExtensionCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class FindExtensionCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Holds the array reference without copying it; the base class keeps the error and cancel
        /// state.
        /// </summary>
        internal FindExtensionCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='FindExtensionCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.Extension Result {
            get {
                // This runs first, so a failed or cancelled call throws before any reply is read.
                // A null element then yields a null Extension.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.Extension)(this.results[0]));
            }
        }
    }
}
