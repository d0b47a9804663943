#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Represents a 2D circle, used to collide round pickups with rectangles.
    /// </summary>
    struct Circle
    {
        /// <summary>
        /// Center position of the circle.
        /// </summary>
        public Vector2 Center;

        /// <summary>
        /// Radius of the circle.
        /// </summary>
        public float Radius;

        /// <summary>
        /// Constructs a new circle.
        /// </summary>
        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }

        /// <summary>
        /// Determines if a circle intersects a rectangle: the rectangle's point nearest the
        /// centre lies inside the circle, which includes a centre inside the rectangle.
        /// </summary>
        public bool Intersects(Rectangle rectangle)
        {
            Vector2 v = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                                    MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));

            Vector2 direction = Center - v;
            float distanceSquared = direction.LengthSquared();

            return distanceSquared < Radius * Radius;
        }
    }
}
