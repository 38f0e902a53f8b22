namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CreateIpPoolCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateIpPoolCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the caller's array; the exception, cancel flag and user state go to
        /// the base class.
        /// </summary>
        internal CreateIpPoolCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CreateIpPoolCompletedEventArgs.Result'/>' method.
        ///</summary>
        public int Result {
            get {
                // This runs first, so a failed or cancelled call throws before unboxing.
                this.RaiseExceptionIfNecessary();
                // Element zero must hold a boxed int. A null slot or a boxed long throws instead
                // of giving zero.
                return ((int)(this.results[0]));
            }
        }
    }
}
