/*
 * Drives an overhead camera that keeps every living, in-game player in view. The constructor fixes
 * the projection once. Each customUpdate takes the padded extents of players one to four and
 * widens them to a minimum size. It then moves the stored height zoomOut a fixed step toward a
 * target, and rebuilds Position and ViewMatrix from that height. Because zoomOut carries over
 * between calls, the zoom glides over several updates rather than jumping.
 */
using System;
using Microsoft.Xna.Framework;

namespace Avatar_3D_Adventure
{
    public class MyCamera
    {
        /// <summary>
        /// Smallest width or depth, in world units, that the framed area may shrink to.
        /// </summary>
        const int MIN_ZOOMOUT = 325;
        /// <summary>
        /// Most that zoomOut may change in one update.
        /// </summary>
        const int ZOOM_RATE = 5;

        Game1 game;

        public Vector3 Position = Vector3.Zero;
        public Matrix ViewMatrix = Matrix.Identity;
        public Matrix ProjectionMatrix = Matrix.Identity;

        /// <summary>
        /// Current camera height, carried between updates; desiredZoomOut is recomputed in every
        /// update.
        /// </summary>
        int zoomOut = 300;
        int desiredZoomOut = 300;

        public MyCamera(float FOV, float screenWidth, float screenHeight, float nearPlane, float farPlane, Game1 game)
        {
            #region Exceptions
            // The height check guards the aspect-ratio division below.
            if (screenHeight < Single.Epsilon)
                throw new Exception("screenHeight cannot be zero or a negative value");
            if (screenWidth < Single.Epsilon)
                throw new Exception("screenWidth cannot be zero or a negative value");
            if (nearPlane < 0.1f)
                throw new Exception("nearPlane must be greater than 0.1");
            #endregion

            // FOV is taken in degrees and converted to radians here.
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(FOV),
                screenWidth / screenHeight,
                nearPlane,
                farPlane);
            this.game = game;
        }

        /// <summary>
        /// Need to call this method every frame.
        /// </summary>
        public void customUpdate()
        {
            Rectangle bounds;

            #region Compute Bounds
            // Sentinel extents that any contributing player replaces.
            float minX = 50000;
            float maxX = -50000;
            float minZ = 50000;
            float maxZ = -50000;

            if (Game1.Player1.InGame && Game1.Player1.Alive)
            {
                // Each player's extents are padded by 50 on both X sides, by 80 below MinZ and by
                // 175 beyond MaxZ.
                if (Game1.Player1.MinX - 50 < minX)
                    minX = Game1.Player1.MinX - 50;
                if (Game1.Player1.MaxX + 50 > maxX)
                    maxX = Game1.Player1.MaxX + 50;
                if (Game1.Player1.MinZ - 80 < minZ)
                    minZ = Game1.Player1.MinZ - 80;
                if (Game1.Player1.MaxZ + 175 > maxZ)
                    maxZ = Game1.Player1.MaxZ + 175;
            }

            if (Game1.Player2.InGame && Game1.Player2.Alive)
            {
                if (Game1.Player2.MinX - 50 < minX)
                    minX = Game1.Player2.MinX - 50;
                if (Game1.Player2.MaxX + 50 > maxX)
                    maxX = Game1.Player2.MaxX + 50;
                if (Game1.Player2.MinZ - 80 < minZ)
                    minZ = Game1.Player2.MinZ - 80;
                if (Game1.Player2.MaxZ + 175 > maxZ)
                    maxZ = Game1.Player2.MaxZ + 175;
            }

            if (Game1.Player3.InGame && Game1.Player3.Alive)
            {
                if (Game1.Player3.MinX - 50 < minX)
                    minX = Game1.Player3.MinX - 50;
                if (Game1.Player3.MaxX + 50 > maxX)
                    maxX = Game1.Player3.MaxX + 50;
                if (Game1.Player3.MinZ - 80 < minZ)
                    minZ = Game1.Player3.MinZ - 80;
                if (Game1.Player3.MaxZ + 175 > maxZ)
                    maxZ = Game1.Player3.MaxZ + 175;
            }

            if (Game1.Player4.InGame && Game1.Player4.Alive)
            {
                if (Game1.Player4.MinX - 50 < minX)
                    minX = Game1.Player4.MinX - 50;
                if (Game1.Player4.MaxX + 50 > maxX)
                    maxX = Game1.Player4.MaxX + 50;
                if (Game1.Player4.MinZ - 80 < minZ)
                    minZ = Game1.Player4.MinZ - 80;
                if (Game1.Player4.MaxZ + 175 > maxZ)
                    maxZ = Game1.Player4.MaxZ + 175;
            }

            // When no player contributed, the method returns early and the previous Position and
            // ViewMatrix stay in place.
            if (minX == 50000 && maxX == -50000)
                return;

            int width = (int)(maxX - minX);
            int height = (int)(maxZ - minZ);

            // The padding is split across both sides with integer division, so width 200 gives
            // delta 125 and 62 per side, for a final width of 324.
            if (width < MIN_ZOOMOUT)
            {
                int delta = MIN_ZOOMOUT - width;
                minX -= delta / 2;
                maxX += delta / 2;
            }
            if (height < MIN_ZOOMOUT)
            {
                int delta = MIN_ZOOMOUT - height;
                minZ -= delta / 2;
                maxZ += delta / 2;
            }

            width = (int)(maxX - minX);
            height = (int)(maxZ - minZ);

            bounds = new Rectangle((int)minX, (int)minZ, width, height);
            #endregion

            #region Compute Zoom
            // The target height is the larger of depth plus 150 and width; for width 400 and
            // height 325 this gives max(475, 400) = 475.
            desiredZoomOut = Math.Max(height + 150, width);

            // The height steps toward the target and is clamped so it cannot overshoot; from 300
            // toward 312 it goes 305, 310, then 312.
            if (zoomOut > desiredZoomOut)
            {
                zoomOut -= ZOOM_RATE;
                if (zoomOut <= desiredZoomOut)
                    zoomOut = desiredZoomOut;
            }
            else if (zoomOut < desiredZoomOut)
            {
                zoomOut += ZOOM_RATE;
                if (zoomOut >= desiredZoomOut)
                    zoomOut = desiredZoomOut;
            }
            #endregion

            // The Rectangle's Y holds world Z, so the camera sits above the bounds centre and is
            // shifted toward +Z by half its height plus 50.
            Position = new Vector3
                (
                    bounds.Center.X, zoomOut,
                    (bounds.Center.Y + (zoomOut * 0.5f) + 50f)
                );

            // The look-at point is zoomOut below and zoomOut/2 back in Z, which puts it at ground
            // height 0, 50 units past the bounds centre, giving a tilted downward view.
            ViewMatrix = Matrix.CreateLookAt(Position,
                new Vector3(Position.X, Position.Y - zoomOut, Position.Z - (zoomOut * 0.5f)),
                Vector3.Up);
        }
    }
}
