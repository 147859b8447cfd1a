/*
 * Converts between screen pixels, a centred virtual UI space whose width is the UI root's manual
 * width, and 3D world positions seen by the town camera or the widget manager's camera. It also
 * adds texture and input helpers. Positions pass through ScreenPointToUIScreen or
 * UIScreenPointToScreen, which move the origin to the screen centre and rescale by manualWidth
 * over Screen.width. The world and ray helpers wrap these around Unity camera projections. The
 * other methods stand alone: a centre-crop texture resampler, newline limits for NGUI inputs, and
 * sprite name pickers.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using QuavaRix.Blueprint;
using UnityEngine;

public static class GUIUtil
{
    public const int STANDARD_SCREEN_WIDTH    = 1280;
    public const int STANDARD_SCREEN_HEIGHT   = 720;
    public const float STANDARD_SCREEN_ASPECT = STANDARD_SCREEN_WIDTH / STANDARD_SCREEN_HEIGHT;

    public static Rect GetSafeArea()
    {
        float x      = 0;
        float y      = 0;
        float width  = Screen.width;
        float height = Screen.height;
        return new Rect(x, y, width, height);
    }

    public static Vector2 GetPixelOffsetOfSafeArea(GameObject self, TAnchor.Side side)
    {
        Rect  safeArea     = GetSafeArea();
        // A UIRoot among the parents is preferred and the widget manager's root is the fallback,
        // so one of them must exist for the activeHeight reads below.
        UIRoot uiRoot       = GOHelper.GetComponentInParent<UIRoot>(self, true);
        if (uiRoot == null)
            uiRoot = ManagerBase<WidgetManager>.Instance.GetUIRoot();
        // This is the integer ceiling of activeHeight times the screen aspect, giving the UI width
        // for a fixed UI height. With activeHeight 720 on a 1334x750 screen, (960480 + 749) / 750
        // = 1281, where the exact value is 1280.64.
        int   manualWidth  = (uiRoot.activeHeight * Screen.width + Screen.height - 1) / Screen.height;
        int   manualHeight = uiRoot.activeHeight;

        switch (side)
        {
            case TAnchor.Side.BottomLeft:
                // For the left edge, x is the safe area's pixel inset scaled into UI units. y is
                // how far the safe area's top falls short of the screen top, negated and scaled.
                // The int casts drop fractions of a pixel before scaling.
                return new Vector2(safeArea.x * manualWidth / Screen.width, -((int)(safeArea.yMax - Screen.height)) * manualHeight / Screen.height);
            case TAnchor.Side.Left:
                return new Vector2(safeArea.x * manualWidth / Screen.width, 0);
            case TAnchor.Side.TopLeft:
                return new Vector2(safeArea.x * manualWidth / Screen.width, safeArea.y * manualHeight / Screen.height);

            case TAnchor.Side.Top:
                return new Vector2(0, safeArea.y);
            case TAnchor.Side.TopRight:
                // For the right side, x is xMax minus Screen.width, which is zero or negative when
                // the safe area ends inside the screen, scaled to UI units.
                return new Vector2(((int)safeArea.xMax - Screen.width) * manualWidth / Screen.width, safeArea.y * manualHeight / Screen.height);
            case TAnchor.Side.Right:
                return new Vector2(((int)safeArea.xMax - Screen.width) * manualWidth / Screen.width, 0);
            case TAnchor.Side.BottomRight:
                return new Vector2(((int)safeArea.xMax - Screen.width) * manualWidth / Screen.width, -((int)(safeArea.yMax - Screen.height)) * manualHeight / Screen.height);

            case TAnchor.Side.Bottom:
                return new Vector2(0, -((int)(safeArea.yMax - Screen.height))) * manualHeight / Screen.height;
        }
        // Any side not matched above gets no offset.
        return Vector2.zero;
    }

    public static Vector2 ScreenPointToUIScreen(int manualWidth, float x, float y)
    {
        // Moves the origin from the bottom-left corner to the screen centre. Screen.width / 2 is
        // integer division, so on an odd width the centre sits half a pixel left.
        x = x - Screen.width / 2;
        y = y - Screen.height / 2;

        // Scales by manualWidth / Screen.width. On a 1920-wide screen with manualWidth 1280, x =
        // 1920 becomes 960 after centring and then 640, the right edge of the UI space.
        x = x * manualWidth / Screen.width;
        y = y * ((float)manualWidth / (float)Screen.width) / STANDARD_SCREEN_ASPECT;

        return new Vector2(x, y);
    }

    public static Vector2 UIScreenPointToScreen(int manualWidth, float x, float y)
    {
        // The inverse of ScreenPointToUIScreen: it scales back up to pixels before restoring the
        // bottom-left origin.
        x = x * Screen.width / manualWidth;
        y = y * Screen.width / manualWidth / STANDARD_SCREEN_ASPECT;

        return new Vector2(x + Screen.width / 2, y + Screen.height / 2);
    }

    public static Vector2 UIWorldToUIScreenPoint(Vector3 uiWorldPos)
    {
        Vector3 screenPos = ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(uiWorldPos);
        return ScreenPointToUIScreen(ManagerBase<WidgetManager>.Instance.GetWidth(), screenPos.x, screenPos.y);
    }

    public static Vector2 TownWorldToUIScreenPoint(int manualWidth, Vector3 worldPos)
    {
        Vector3 screenPos = GameManager.Scene.MainCamera.WorldToScreenPoint(worldPos);
        // Mathf.Sign is 1 for z of zero or more and -1 otherwise. A point behind the camera
        // therefore has its projected x and y mirrored through the pixel origin before centring.
        return ScreenPointToUIScreen(manualWidth, screenPos.x * Mathf.Sign(screenPos.z), screenPos.y * Mathf.Sign(screenPos.z));
    }

    public static Vector2 TownWorldToUIScreenPoint(Vector3 worldPos)
    {
        return TownWorldToUIScreenPoint(ManagerBase<WidgetManager>.Instance.GetWidth(), worldPos);
    }

    public static Ray UIScreenPointToRay(int manualWidth, Vector2 pos)
    {
        Ray ray;
        Vector2 screenPos = UIScreenPointToScreen(manualWidth, pos.x, pos.y);
        ray = GameManager.Scene.MainCamera.ScreenPointToRay(screenPos);
        return ray;
    }

    public static bool IsInScreen(int manualWidth, int activeHeight, Vector3 worldPos)
    {
        Vector2 screenPos = TownWorldToUIScreenPoint(manualWidth, worldPos);
        float x = manualWidth;
        float y = activeHeight;

        // The bounds are half-open and centred on zero. With manualWidth 1280, x from -640 up to
        // but not including 640 counts as on screen.
        if ((screenPos.x >= -x / 2f && screenPos.x < x / 2f) && (screenPos.y >= -y / 2f && screenPos.y < y / 2f))
        {
            return true;
        }
        return false;
    }

    public static float GetUIScreenHalfWidth()
    {
        return ManagerBase<WidgetManager>.Instance.GetWidth() / 2;
    }
    public static float GetUIScreenHalfHeight()
    {
        // The height is derived from the UI width times Screen.height / Screen.width, not from the
        // UI root's active height.
        return ManagerBase<WidgetManager>.Instance.GetWidth() * Screen.height / Screen.width / 2;
    }

    public static Texture2D ResizeAndCrop(Texture2D source, int targetWidth, int targetHeight)
    {
        // The result texture has mipmaps. GetPixels(0) is read only to get an array sized
        // targetWidth * targetHeight.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] pixels = result.GetPixels(0);

        float incX = 1.0f;
        float incY = 1.0f;
        float offsetX = 0;
        float offsetY = 0;

        // Aspect ratios are compared as integers in thousandths. Ratios closer than that are
        // treated as equal and sampled without cropping.
        int sourceRatio = source.width * 1000 / source.height;
        int targetRatio = targetWidth * 1000 / targetHeight;

        if (sourceRatio > targetRatio)
        {
            float rateX = (float)source.width / (float)targetWidth;
            float rateY = (float)source.height / (float)targetHeight;

            // When the source is wider than the target, only the fraction incX of its width is
            // sampled, centred by offsetX. For 2000x1000 into 100x100, rateX is 20 and rateY is
            // 10, so incX is 0.5 and offsetX is 0.25, sampling u from 0.25 to 0.75.
            incX = rateY / rateX;

            offsetX = (1.0f - incX) / 2.0f;
        }
        else if (sourceRatio < targetRatio)
        {
            float rateX = (float)source.width / (float)targetWidth;
            float rateY = (float)source.height / (float)targetHeight;

            incY = rateX / rateY;

            offsetY = (1.0f - incY) / 2.0f;
        }

        float _inverseTargetWidth = 1.0f / (float)targetWidth;
        float _inverseTargetHeight = 1.0f / (float)targetHeight;

        for (int i = 0; i < pixels.Length; i++)
        {
            // Pixel i lies in column i % targetWidth and row i / targetWidth. Each maps to
            // normalized coordinates inside the cropped window and is read with bilinear
            // filtering, which needs the source texture to be readable.
            pixels[i] = source.GetPixelBilinear(offsetX + _inverseTargetWidth * ((float)i % targetWidth) * incX,offsetY + _inverseTargetHeight * (Mathf.Floor((float)(i / targetWidth)))* incY);
        }


        result.SetPixels(pixels, 0);
        // Apply uploads the pixels and, by default, rebuilds the lower mip levels from level 0.
        result.Apply();

        return result;
    }

    //return : 해당 string에서 개행문자가 몇개 있는지
    public static int CheckReturnKeyType(UIInput input, int maxLineCount)
    {
        // Once the text already holds maxLineCount - 1 newlines, so the cursor is on the last
        // allowed line, Return submits instead of adding a line. With maxLineCount 3, two newlines
        // switch it to Submit.
        if (Regex.Matches(input.value, "\n").Count >= maxLineCount - 1)
            input.onReturnKey = UIInput.OnReturnKey.Submit;
        else
            input.onReturnKey = UIInput.OnReturnKey.NewLine;

        return Regex.Matches(input.value, "\n").Count;
    }

    //return : 개행문자 개수가 maxLine보다 크면 마지막 개행문자 삭제해서 리턴
    public static string ReplaceEnterKeyString(string str, int maxLineCount)
    {
        string returnStr = string.Empty;

        //개행문자 검사
        int lineCount = Regex.Matches(str, "\n").Count;
        if (lineCount <= maxLineCount - 1)
        {
            returnStr = str;
            return returnStr;
        }

        StringBuilder builder = new StringBuilder();
        string[] strArray = str.Split(new string[] { "\n" }, StringSplitOptions.None);
        // Only the first maxLineCount - 1 pieces keep a line break, written by AppendLine as
        // Environment.NewLine. Later pieces join the last line with no separator. With
        // maxLineCount 2, "a\nb\nc\nd" becomes "a", a newline, then "bcd".
        for (int i = 0; i < strArray.Length; i++)
        {
            //제한된 라인보다 그새 타이핑해서 개행문자를 늘려버렸다고 해도, 그냥 덮어씀 ㅋ
            if (i < maxLineCount - 1)
                builder.AppendLine(strArray[i]);
            else
                builder.Append(strArray[i]);
        }
        returnStr = builder.ToString();

        return returnStr;
    }

    public static System.Collections.IEnumerator PlaySpriteAnimation(UISpriteAnimation anim)
    {
        anim.Play();
        // Waits one frame at a time until the animation stops, then hides its object. It has to be
        // run through StartCoroutine to advance.
        for (; anim.isPlaying;)
            yield return null;
        anim.gameObject.SetActive(false);
    }

    public static void SetEquipmentGrade(UISprite sprite, EquipmentGrade grade)
    {
        string spriteName = string.Empty;
        switch (grade)
        {
            case EquipmentGrade.B: spriteName = "GradeB"; break;
            case EquipmentGrade.A: spriteName = "GradeA"; break;
            case EquipmentGrade.S: spriteName = "GradeS"; break;
        }

        // Grades other than B, A and S have no sprite, so the sprite object is hidden instead.
        if (string.IsNullOrEmpty(spriteName))
        {
            sprite.gameObject.SetActive(false);
        }
        else
        {
            sprite.gameObject.SetActive(true);
            sprite.spriteName = spriteName;
            // Resizes the widget to the new sprite's native pixel size.
            sprite.MakePixelPerfect();
        }
    }

    public static string GetSkillBoostSpriteName(SkillType skillType, string postfix)
    {
        string spriteName = string.Empty;
        switch (skillType)
        {
            case SkillType.Farm:
                spriteName = "Farm_" + postfix;
                break;
            case SkillType.Factory:
                spriteName = "Factory_" + postfix;
                break;
            case SkillType.Ranch:
                spriteName = "Ranch_" + postfix;
                break;
            case SkillType.Tree:
                spriteName = "Tree_" + postfix;
                break;
        }

        // Skill types without a case return an empty string.
        return spriteName;
    }
}
