/*
 * Provides 2D overlap tests between a circle and a point, a circle, a segment, a rotated rectangle
 * or a fan, plus GL helpers that draw flat shapes on the XZ plane for debugging. ConvertVector2
 * and ConvertVector3 map between world XZ and this 2D plane, dropping Y or setting it to zero. The
 * rectangle and fan tests are built from the point and segment tests. Corners or edge end points
 * go through ContaintsCircleToPoint, and edges go through CheckCircleToLine; the rectangle also
 * uses the projection values that CheckCircleToLine reports. SetPass sets the shared
 * debugDrawMaterial's color and activates its first pass, and the Draw methods that follow emit
 * raw GL vertices.
 */
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// 当たり判定に関するユーティリティクラス
    /// ソート等の各種アルゴリズムが何に依存するかを調べて作ったものです。
    /// Perfectな汎用性とかを求める場合はGJKとかにするべきです。
    /// </summary>
    public class ColliderUtility
    {
        /// <summary>
        /// Created lazily by debugDrawMaterial and shared by every SetPass call.
        /// </summary>
        private static Material _debugDrawMaterial;
        public ColliderUtility()
        {

        }

        /// <summary>
        /// vector3 to vector2
        /// </summary>
        /// <returns>The vector2.</returns>
        /// <param name="vec3">Vec3.</param>
        public static Vector2 ConvertVector2(Vector3 vec3)
        {
            // Y is dropped, so world (1, 5, 3) becomes (1, 3).
            return new Vector2(vec3.x, vec3.z);
        }

        /// <summary>
        /// vector2 to vector3
        /// </summary>
        /// <returns>The vector3.</returns>
        /// <param name="vec2">Vec2.</param>
        public static Vector3 ConvertVector3(Vector2 vec2)
        {
            // Y is set to 0, so (1, 3) becomes (1, 0, 3); any height lost in ConvertVector2 is not
            // restored.
            return new Vector3(vec2.x, 0.0f, vec2.y);
        }

        public static Material debugDrawMaterial
        {
            get
            {
                // Unity's null check is also true after the material has been destroyed, so the
                // material is rebuilt from the UI/Default shader on the next access.
                if (_debugDrawMaterial == null)
                {
                    _debugDrawMaterial = new Material(Shader.Find("UI/Default"));
                }
                return _debugDrawMaterial;
            }
        }

        /// <summary>
        /// 円と点
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool ContaintsCircleToPoint(Vector2 center, float radius, Vector2 point)
        {
            // Compares squared lengths to avoid a square root, and the boundary counts as inside:
            // center (0,0), radius 2 and point (2,0) give 4 <= 4, so the result is true.
            float gc = radius * radius;
            float check = (center - point).sqrMagnitude;
            return (check <= gc);
        }
        /// <summary>
        /// 円と円の当たり判定
        /// </summary>
        /// <returns><c>true</c>, if circle to circle was checked, <c>false</c> otherwise.</returns>
        /// <param name="center">Center.</param>
        /// <param name="radius">Radius.</param>
        /// <param name="center2">Center2.</param>
        /// <param name="radius2">Radius2.</param>
        public static bool CheckCircleToCircle(Vector2 center, float radius, Vector2 center2, float radius2)
        {
            //前計算
            float tmpRad = (radius + radius2) * (radius + radius2);
            // The circles overlap when the center distance is at most the sum of the radii: radii
            // 1 and 2 with centers 3 apart give 9 <= 9, so touching counts as a hit.
            float sqrDis = (center - center2).sqrMagnitude;
            return sqrDis <= tmpRad;
        }
        /// <summary>
        /// 円と線分の判定
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static bool CheckCircleToLine(Vector2 center, float radius, Vector2 from, Vector2 to)
        {
            // The projection value is discarded here; only the protected overload hands it to
            // CheckCircleToRectangle.
            float dot = 0.0f;
            return CheckCircleToLine(center, radius, from, to, out dot);
        }

        /// <summary>
        /// Tests only the strip of the segment between its end points: the circle center is
        /// projected onto from→to, and the squared perpendicular distance is compared with the
        /// squared radius. A center that projects before from or beyond to returns false even when
        /// the circle touches an end point, so callers test end points separately. dot is assigned
        /// before any early return, so callers receive it on every path.
        /// </summary>
        protected static bool CheckCircleToLine(Vector2 center, float radius, Vector2 from, Vector2 to, out float dot)
        {
            float sqrRadius = radius * radius;
            float min = float.MaxValue;
            Vector2 dis = to - from;
            Vector2 disFromPointToP = center - from;

            // dot equals |d|·|v|·cos of the angle between them, so it is positive only when the
            // center lies ahead of from along the segment direction.
            dot = Vector2.Dot(dis, disFromPointToP);

            float sqrMagdis = dis.sqrMagnitude;
            float sqrMagDisFromPointToP = disFromPointToP.sqrMagnitude;

            // A center level with or behind from (dot below Epsilon) is rejected here, before t is
            // computed.
            if (dot < Mathf.Epsilon)
            {
                return false;
            }
            // A zero-length segment would divide by zero below, so it reports no hit.
            if (sqrMagdis < Mathf.Epsilon)
            {
                return false;
            }
            // t is the projection as a fraction of the segment: 0 at from and 1 at to.
            float t = dot / sqrMagdis;

            if (t < 0.0f || 1.0f < t)
            {
                return false;
            }

            // This is the squared length of v's projection on d; subtracting it from |v|² leaves
            // the squared perpendicular distance by Pythagoras. Example: from (0,0), to (4,0),
            // center (2,1) and radius 1 give dot 8, t 0.5, shadow 64/16 = 4, |v|² 5 and distance²
            // 1, which is not above 1, so the result is true.
            float sqrShadow = (dot * dot) / sqrMagdis;
            float sqrDistance = sqrMagDisFromPointToP - sqrShadow;

            if (sqrDistance > sqrRadius)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 円と四角形の当たり判定
        /// 回転対応
        /// 内部的には
        /// 四角の内部に点が入っているか
        /// 対角線分円との判定
        /// angleは数学的に回転しているとする。
        /// </summary>
        /// <param name="center">Center.</param>
        /// <param name="radius">Radius.</param>
        /// <param name="rectCenter">Rect center.</param>
        /// <param name="rectSize">Rect size.</param>
        /// <param name="angle">Angle.</param>
        public static bool CheckCircleToRectangle(Vector2 center, float radius, Vector2 rectCenter, Vector2 rectSize, float angle)
        {
            Vector2 leftUp;
            Vector2 leftDown;
            // Corners are first built around the origin: for size (4,2), leftUp is (-2,-1) and
            // leftDown is (2,-1), so these two names are the ends of one edge.
            leftUp = rectSize * -0.5f;
            leftDown = new Vector2(-leftUp.x, leftUp.y);
            //ベクトルの初期化
            Vector2 rightDown;
            Vector2 rightUp;
            //回転前計算
            float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
            float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
            Vector2 tmpLeftUp = leftUp;
            Vector2 tmpLeftDown = leftDown;
            //ベクトルの回転
            leftUp.x = cos * tmpLeftUp.x + sin * tmpLeftUp.y;
            leftUp.y = cos * tmpLeftUp.y - sin * tmpLeftUp.x;
            leftDown.x = cos * tmpLeftDown.x + sin * tmpLeftDown.y;
            leftDown.y = cos * tmpLeftDown.y - sin * tmpLeftDown.x;
            //座標系の調整
            rightDown = rectCenter - leftDown;
            rightUp = rectCenter - leftUp;
            leftUp = rectCenter + leftUp;
            leftDown = rectCenter + leftDown;

            //円と点の判定
            if (ContaintsCircleToPoint(center, radius, leftUp) ||
                ContaintsCircleToPoint(center, radius, leftDown) ||
                ContaintsCircleToPoint(center, radius, rightDown) ||
                ContaintsCircleToPoint(center, radius, rightUp))
            {
                return true;
            }

            // The four pairs tested below, leftUp–leftDown, leftUp–rightDown, rightUp–leftDown and
            // rightUp–rightDown, are the rectangle's four edges; edges starting at leftUp run
            // opposite to those starting at rightUp.
            float dot1 = -1.0f;
            float dot2 = -1.0f;
            float dot3 = -1.0f;
            float dot4 = -1.0f;
            //円と線分の判定
            if (CheckCircleToLine(center, radius, leftUp, leftDown, out dot1) ||
                CheckCircleToLine(center, radius, leftUp, rightDown, out dot2) ||
                CheckCircleToLine(center, radius, rightUp, leftDown, out dot3) ||
                CheckCircleToLine(center, radius, rightUp, rightDown, out dot4))
            {
                return true;
            }
            else
            {
                //円をwrapしたような形の場合の判定
                if (dot1 > 0.0f && dot2 > 0.0f && dot3 > 0.0f && dot4 > 0.0f)
                {
                    // This is reached only after all four edge tests returned false, so ||
                    // evaluated every call and all four dots are set. A positive dot means the
                    // center lies ahead of that edge's start; in the unrotated (4,2) example the
                    // four conditions are x > -2, y > -1, y < 1 and x < 2, so the center is inside
                    // the rectangle, which covers a circle lying wholly within it.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 円と扇の当たり判定
        /// </summary>
        /// <param name="center">円の中心</param>
        /// <param name="radius">円の半径</param>
        /// <param name="fanCenter">扇の中心</param>
        /// <param name="fanAngle">扇の向き。数学的な角度であること。</param>
        /// <param name="fanInteriorAngle">扇の内角の角度</param>
        /// <param name="fanRadius">扇の半径</param>
        /// <returns></returns>
        public static bool CheckCircleToFan(Vector2 center, float radius, Vector2 fanCenter, float fanAngle, float fanInteriorAngle, float fanRadius)
        {
            //扇の中心点が円の中に入っているかテスト
            if (ContaintsCircleToPoint(center, radius, fanCenter))
            {
                // A fan center inside the circle is a hit before any angle work.
                return true;
            }
            //円の半径足した値の弦の長さ
            float sqrDis = (radius + fanRadius) * (radius + fanRadius);

            Vector2 disVec = center - fanCenter;
            // Mirroring and shifting by 90 measures the circle center's direction so that +Y gives
            // 0 and +X gives 90: disVec (0,3) gives atan2 90 and then 0, and disVec (1,0) gives
            // 90.
            float circleAngle = Mathf.Atan2(disVec.y, disVec.x) * Mathf.Rad2Deg;
            circleAngle *= -1;
            circleAngle += 90.0f;

            // Repeat brings the difference into [0,360), and the next step moves values above 180
            // into (-180,180]. fanAngle 10 with circleAngle 350 gives 20; fanAngle 350 with
            // circleAngle 10 gives 340 and then -20.
            float lap = Mathf.Repeat(fanAngle - circleAngle, 360.0f);
            if (lap > 180.0f)
            {
                lap = lap - 180.0f - 180.0f;
            }
            if (lap < -180.0f)
            {
                lap = lap + 180.0f + 180.0f;
            }

            // Both comparisons are strict, so a center exactly on the half angle or exactly at
            // radius + fanRadius falls through to the edge tests. Example: fanAngle 0, interior
            // 90, fanRadius 3 and a circle at (0,3) with radius 1 give lap 0 < 45 and 9 < 16, so
            // the result is true.
            if (Mathf.Abs(lap) < fanInteriorAngle * 0.5f && disVec.sqrMagnitude < sqrDis)
            {
                return true;
            }

            // These are the end points of the fan's two straight edges, at fanAngle ± half the
            // interior angle on the arc, along the direction (−sin, cos) scaled by fanRadius;
            // angle 0 points to +Y and 90 to −X. For fanAngle 0, interior 90 and fanRadius 3, the
            // first end point is about (−2.12, 2.12) from fanCenter.
            float tmpRad = (fanAngle + (fanInteriorAngle * 0.5f)) * Mathf.Deg2Rad;
            float tanSin = Mathf.Sin(tmpRad);
            float tanCos = Mathf.Cos(tmpRad);

            tmpRad = (fanAngle - (fanInteriorAngle * 0.5f)) * Mathf.Deg2Rad;
            float tanSin2 = Mathf.Sin(tmpRad);
            float tanCos2 = Mathf.Cos(tmpRad);

            Vector2 tangentPointLine1 = new Vector2(-tanSin * fanRadius, tanCos * fanRadius);
            Vector2 tangentPointLine2 = new Vector2(-tanSin2 * fanRadius, tanCos2 * fanRadius);
            tangentPointLine1 += fanCenter;
            tangentPointLine2 += fanCenter;
            // An arc end point inside the circle counts as a hit even when the angular test
            // failed.
            if (ContaintsCircleToPoint(center, radius, tangentPointLine1) ||
                ContaintsCircleToPoint(center, radius, tangentPointLine2))
            {
                return true;
            }

            // Each straight edge runs from fanCenter to an end point. CheckCircleToLine ignores
            // centers that project outside the segment, and the fanCenter and end point tests
            // above cover those.
            if ( CheckCircleToLine(center, radius, fanCenter, tangentPointLine1) ||
                CheckCircleToLine(center, radius, fanCenter, tangentPointLine2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The Draw methods that follow use this color and first pass.
        /// </summary>
        public static void SetPass(Color color)
        {
            debugDrawMaterial.color = color;
            debugDrawMaterial.SetPass(0);
        }
        /// <summary>
        /// 矩形を描画する
        /// </summary>
        /// <param name="size">Size.</param>
        /// <param name="color">Color.</param>
        public static void DrawRect(Vector2 size, Color color)
        {
            // The Vector2-to-Vector3 cast puts size.y into y with z at 0, and the GL calls below
            // use that y as world Z. Size (4,2) therefore draws a 4 by 2 quad centered on the
            // origin in the XZ plane at height 0.
            Vector3 leftUpPos = (Vector3)(size * -0.5f);
            Vector3 rightDownPos = (Vector3)(size * 0.5f);

            // In strip order, the four vertices form two triangles that share the diagonal between
            // the second and third vertex.
            GL.Begin(GL.TRIANGLE_STRIP);
            GL.Color(color);
            GL.Vertex3(leftUpPos.x, 0, leftUpPos.y);
            GL.Vertex3(leftUpPos.x, 0, rightDownPos.y);
            GL.Vertex3(rightDownPos.x, 0, leftUpPos.y);
            GL.Vertex3(rightDownPos.x, 0, rightDownPos.y);
            GL.End();
        }
        /// <summary>
        /// 円を描画する
        /// </summary>
        /// <param name="radius">Radius.</param>
        /// <param name="color">Color.</param>
        public static void DrawCircle(float radius, Color color)
        {
            const int c_iSegmentSize = 32; //円の分割数
            GL.Begin(GL.TRIANGLES);
            GL.Color(color); //メッシュ色の設定
            float angle = 0.0f;
            // With 32 segments the loop runs 33 times, so the last point lands on 2π and closes
            // the circle with 32 triangles.
            float segmentAngle = (2 * Mathf.PI) / c_iSegmentSize;
            Vector3 oldPos = new Vector3();
            Vector3 nextPos = new Vector3();
            //一定間隔で頂点座標を求める
            for (int i = 0; i <= c_iSegmentSize; ++i)
            {
                nextPos.x = Mathf.Cos(angle) * radius;
                nextPos.y = 0.0f;
                nextPos.z = Mathf.Sin(angle) * radius;
                //三角形描画
                if (i != 0)
                {
                    // The first iteration only seeds oldPos; each later iteration emits one
                    // triangle made of the center, the new point and the previous point.
                    GL.Vertex3(0, 0, 0);
                    GL.Vertex3(nextPos.x, nextPos.y, nextPos.z);
                    GL.Vertex3(oldPos.x, oldPos.y, oldPos.z);
                }
                oldPos = nextPos;
                angle += segmentAngle;
            }
            GL.End();
        }
        /// <summary>
        /// Draws a fan spanning angle degrees and centered on baseAngle degrees, measured from +Z
        /// toward +X because x uses Sin and z uses Cos. It is made of 32 triangles in the XZ plane.
        /// </summary>
        public static void DrawFan(float radius, float angle, Color color, float baseAngle = 0.0f)
        {
            const int c_iSegmentSize = 32; //円の分割数
            GL.Begin(GL.TRIANGLES);
            GL.Color(color); //メッシュ色の設定
            float angleRatio = angle / 360.0f;
            float halfAngle = angle / 2.0f;
            float startAngle = baseAngle * Mathf.Deg2Rad;
            float radPerSegment = (2 * Mathf.PI) * angleRatio / c_iSegmentSize;
            // Moves the start back by 16 segments, which is half the span. For angle 90,
            // radPerSegment is 2π·0.25/32 = π/64 and the start is baseAngle − π/4, so the 33
            // points run from baseAngle − 45 to baseAngle + 45 degrees.
            startAngle = startAngle + -(((float)c_iSegmentSize / 2) * radPerSegment);

            Vector3 oldPos = new Vector3();
            Vector3 nextPos = new Vector3();
            //一定間隔で頂点座標を求める
            for (int i = 0; i <= c_iSegmentSize; ++i)
            {
                nextPos.x = Mathf.Sin(startAngle) * radius;
                nextPos.y = 0.0f;
                nextPos.z = Mathf.Cos(startAngle) * radius;
                //三角形描画
                if (i != 0)
                {
                    GL.Vertex3(0, 0, 0);
                    GL.Vertex3(nextPos.x, nextPos.y, nextPos.z);
                    GL.Vertex3(oldPos.x, oldPos.y, oldPos.z);
                }
                oldPos = nextPos;
                startAngle += radPerSegment;
            }
            GL.End();
        }
    }
}
