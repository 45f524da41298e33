/*
 * Generic holders that carry one to five typed values and an interpolation mode, all marked
 * IAEData so they can be handled through one interface. Because they are structs, they are copied
 * on assignment and boxed when held as IAEData. A change made through such a copy leaves the
 * original value unchanged.
 */
namespace sys.res
{
    public struct AEData<A> : IAEData
    {
        public InterpType interpolation;
        public A valueA;
    }

    public struct AEData<A, B> : IAEData
    {
        public InterpType interpolation;
        public A valueA;
        public B valueB;
    }

    public struct AEData<A, B, C> : IAEData
    {
        public InterpType interpolation;
        public A valueA;
        public B valueB;
        public C valueC;
    }

    public struct AEData<A, B, C, D> : IAEData
    {
        public InterpType interpolation;
        public A valueA;
        public B valueB;
        public C valueC;
        public D valueD;
    }

    public struct AEData<A, B, C, D, E> : IAEData
    {
        public InterpType interpolation;
        public A valueA;
        public B valueB;
        public C valueC;
        public D valueD;
        public E valueE;
    }
}
