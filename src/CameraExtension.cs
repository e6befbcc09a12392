/*
 * Derives a perspective projection from a camera's field of view, aspect and pixel size,
 * optionally shifted by a fraction of a pixel, either as a full matrix or as the half-extents of
 * the view at unit distance. Both paths compute the same extents and offsets; the matrix path
 * scales them onto the near plane and passes the bounds to Matrix4x4Extension.
 */
using UnityEngine;

public static class CameraExtension
{
	public static Matrix4x4 GetPerspectiveProjection(this Camera camera)
	{
		return GetPerspectiveProjection(camera, 0f, 0f);
	}

	public static Matrix4x4 GetPerspectiveProjection(this Camera camera, float texelOffsetX, float texelOffsetY)
	{
		if(camera == null)
			return Matrix4x4.identity;

		// 0.008726646 is π/360, which turns degrees into half the angle in radians; a 90° field of
		// view gives halfHeight 1.
		float halfHeight = Mathf.Tan(0.008726646f * camera.fieldOfView);
		float halfWidth = halfHeight * camera.aspect;
		// One pixel spans 2·halfWidth/pixelWidth at unit distance, so an offset of 0.5 on an
		// 800-pixel-wide camera shifts by halfWidth/800.
		float pixelWidthAtUnit = halfWidth / (0.5f * camera.pixelWidth);
		float pixelHeightAtUnit = halfHeight / (0.5f * camera.pixelHeight);
		float offsetX = pixelWidthAtUnit * texelOffsetX;
		float offsetY = pixelHeightAtUnit * texelOffsetY;
		float far = camera.farClipPlane;
		float near = camera.nearClipPlane;
		float left = (offsetX - halfWidth) * near;
		float right = (offsetX + halfWidth) * near;
		float bottom = (offsetY - halfHeight) * near;
		float top = (offsetY + halfHeight) * near;
		return Matrix4x4Extension.GetPerspectiveProjection(left, right, bottom, top, near, far);
	}

	public static Vector4 GetPerspectiveProjectionCornerRay(this Camera camera)
	{
		return GetPerspectiveProjectionCornerRay(camera, 0f, 0f);
	}

	public static Vector4 GetPerspectiveProjectionCornerRay(this Camera camera, float texelOffsetX, float texelOffsetY)
	{
		if(camera == null)
			return Vector4.zero;

		float halfHeight = Mathf.Tan(0.008726646f * camera.fieldOfView);
		float halfWidth = halfHeight * camera.aspect;
		float pixelWidthAtUnit = halfWidth / (0.5f * camera.pixelWidth);
		float pixelHeightAtUnit = halfHeight / (0.5f * camera.pixelHeight);
		float offsetX = pixelWidthAtUnit * texelOffsetX;
		float offsetY = pixelHeightAtUnit * texelOffsetY;
		
		return new Vector4(halfWidth, halfHeight, offsetX, offsetY);
	}
}
