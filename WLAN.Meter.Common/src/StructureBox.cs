/*
 * An immutable reference-type box for a struct value, with conversions to and from both T and T?.
 * A null box converts to a null T?, a null T? converts to a null box, and an explicit cast of a
 * null box to T throws.
 */
namespace WLAN.Meter.Common
{
    public class StructureBox<T> where T : struct
    {
        private readonly T value;

        public StructureBox(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Reading the field of a null box throws NullReferenceException. Use the T? conversion
        /// when the box may be null.
        /// </summary>
        public static explicit operator T(StructureBox<T> box)
        {
            return box.value;
        }

        public static implicit operator T?(StructureBox<T> box)
        {
            if (box != null)
                return new T?(box.value);

            return null;
        }


        public static implicit operator StructureBox<T>(T value)
        {
            return new StructureBox<T>(value);
        }

        /// <summary>
        /// A T? that has no value gives a null box instead of a box holding default(T).
        /// </summary>
        public static implicit operator StructureBox<T>(T? value)
        {
            if (value == null) return null;

            return new StructureBox<T>(value.Value);
        }

        public override string ToString()
        {
            return this.value.ToString();
        }
    }
}
