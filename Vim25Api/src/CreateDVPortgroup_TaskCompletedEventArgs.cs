namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CreateDVPortgroup_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateDVPortgroup_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the array reference as given; later changes to that array show through Result.
        /// </summary>
        internal CreateDVPortgroup_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CreateDVPortgroup_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // A set Error makes this throw TargetInvocationException wrapping it; a cancelled
                // call throws InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // Only element zero is read. A null element comes back as a null reference.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
