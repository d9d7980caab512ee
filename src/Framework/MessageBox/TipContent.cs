/*
 * Describes what a small window shows: title, content, button labels, an optional input hint,
 * vertical layout settings, and text styles that default to the WOOD presets. The static Create
 * methods fill the common combinations. The Set methods change styles or layout and return the
 * same object, so they chain after a Create call. SmallWindowView reads these values in OnEnter
 * and hides the title, content, cancel, help and input parts when their text is null or empty.
 */
using UnityEngine;

/// <summary>
/// 小窗口类（提示，对话框等）的数据类
/// </summary>
public class TipContent
{
	public string title{ get; set; }
	public string content{ get; set; }

	public string okLabel{ get; set; }
	public string cancelLabel{ get; set; }

    /// <summary>
    /// A non-empty help label makes SmallWindowView show a help button, which reports HELP without
    /// closing.
    /// </summary>
    public string helpLabel { get; set; }

    //带输入框 
    public string inputText { get; set; }
    //误操作提示  
    public string tipsText { get; set; }

    //竖向滚动区域参数  
    public VLayoutGroup vlGroup { get; set; }

	/// <summary>
	/// These defaults apply until a Set call replaces them; the help style has no setter here and
	/// stays WOOD_2.
	/// </summary>
	private UITextStyleType _titleStyle = UITextStyleType.WOOD_BS_1;
	private UITextStyleType _contentStyle = UITextStyleType.WOOD_1;
	private UITextStyleType _cancelLabelStyle = UITextStyleType.WOOD_2;
	private UITextStyleType _okLabelStyle = UITextStyleType.WOOD_2;
    private UITextStyleType _helpLabelLabelStyle = UITextStyleType.WOOD_2;

	/// <summary>
	/// The alert factories leave cancelLabel unset, so the window shows only the OK button.
	/// </summary>
	public static TipContent CreateAlertTip(string content, string yes)
	{
		TipContent tipContent = new TipContent()
		{
			content = content,
			okLabel = yes,
		};

		return tipContent;
	}

    public static TipContent CreateAlertTip(string title, string content, string yes)
    {
        TipContent tipContent = new TipContent()
        {
            title = title,
            content = content,
            okLabel = yes,
        };

        return tipContent;
    }

	/// <summary>
	/// The confirmation factories set both labels, so cancel is shown next to OK.
	/// </summary>
	public static TipContent CreateTodoTip(string content, string yes, string no)
	{
		TipContent tipContent = new TipContent()
		{
			content = content,
			okLabel = yes,
			cancelLabel = no
		};
		
		return tipContent;
	}

    public static TipContent CreateTodoTip(string title,string content, string yes, string no)
    {
        TipContent tipContent = new TipContent()
        {
            title = title,
            content = content,
            okLabel = yes,
            cancelLabel = no
        };

        return tipContent;
    }

    /// <summary>
    /// 带输入框  
    /// </summary>
    /// <param name="title"></param>
    /// <param name="inputStr"></param>
    /// <param name="yes"></param>
    /// <param name="no"></param>
    /// <returns></returns>
    public static TipContent CreateInputTodoTip(string title,string inputStr, string yes, string no)
    {
        // A non-empty inputStr becomes the input placeholder and switches SmallWindowView to input
        // mode, where OK reports through the ShowEx callback.
        TipContent tipContent = new TipContent()
        {
            title = title,
            inputText = inputStr,
            okLabel = yes,
            cancelLabel = no
        };

        return tipContent;
    }
    public static TipContent CreateTodoWithHelpTip(string content, string yes, string no,string help)
    {
        TipContent tipContent = new TipContent()
        {
            content = content,
            okLabel = yes,
            cancelLabel = no,
            helpLabel = help
        };
        return tipContent;
    }
  
    public static TipContent CreateMissoperationTip(string content, string tipsString, string yes, string no)
    {
        TipContent tipContent = new TipContent()
        {
            tipsText = tipsString,  
            content = content,
            okLabel = yes,
            cancelLabel = no
        };  
        return tipContent; 
    }

  

	/// <summary>
	/// 设置内容文字样式
	/// </summary>
	/// <param name="contentstyle"></param>
	/// <returns></returns>
	public TipContent SetTextStyle(UITextStyleType contentstyle)
	{
		// Returns this so calls chain, for example TipContent.CreateAlertTip(text,
		// ok).SetTextStyle(style).
		_contentStyle = contentstyle;

		return this;
	}

	public TipContent SetTextStyle(UITextStyleType titleStyle, UITextStyleType contentStyle)
	{
		_titleStyle = titleStyle;
		_contentStyle = contentStyle;
		
		return this;
	}

	/// <summary>
	/// 设置按钮文字样式
	/// </summary>
	/// <param name="okStyle"></param>
	/// <returns></returns>
	public TipContent SetButtonSytle(UITextStyleType okStyle)
	{
		_okLabelStyle = okStyle;

		return this;
	}

	public TipContent SetButtonSytle(UITextStyleType okStyle, UITextStyleType cancelStyle)
	{
		_okLabelStyle = okStyle;
		_cancelLabelStyle = cancelStyle;
		
		return this;
	}

    public TipContent SetVLGroup(int top,int spacing,UnityEngine.TextAnchor contentAlignment)
    {
        // Each call replaces any earlier vlGroup. SmallWindowView copies top into the scroll
        // content's top padding, spacing into its spacing, and contentAlignment into the content
        // text alignment.
        vlGroup = new VLayoutGroup();
        vlGroup.top = top;
        vlGroup.spacing = spacing;
        vlGroup.contentAlignment = contentAlignment;
        return this;
    }
  
   
	public UITextStyleType titleStyle
	{
		get
		{
			return _titleStyle;
		}
	}
	
	public UITextStyleType contentStyle
	{
		get
		{
			return _contentStyle;
		}
	}
	
	public UITextStyleType okLabelStyle
	{
		get
		{
			return _okLabelStyle;
		}
	}
	
	public UITextStyleType cancelLabelStyle
	{
		get
		{
			return _cancelLabelStyle;
		}
	}

    public UITextStyleType helpLabelStyle
    {
        get
        {
            return _helpLabelLabelStyle;
        }
    }
  
}
/// <summary>
/// 用于竖向layoutGroup参数  
/// </summary>
public class VLayoutGroup
{
    public int top;
    public int spacing;
    public UnityEngine.TextAnchor contentAlignment;
}
