namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='RetrieveHardwareUptimeCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RetrieveHardwareUptimeCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the caller's array, not a copy; the base class holds the error and
        /// cancel flag.
        /// </summary>
        internal RetrieveHardwareUptimeCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='RetrieveHardwareUptimeCompletedEventArgs.Result'/>' method.
        ///</summary>
        public long Result {
            get {
                // Throws on a failed or cancelled call before unboxing.
                this.RaiseExceptionIfNecessary();
                // Element zero must hold a boxed long. A null slot or another boxed type throws
                // instead of giving zero.
                return ((long)(this.results[0]));
            }
        }
    }
}
