// The app keeps one terminal's identity and server address in process-wide statics (ShareLibrary.Helper), as the program
// does; test classes, each with its own server replacement, therefore run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
