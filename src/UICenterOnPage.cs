/*
 * Snaps a UIDraggablePanel's horizontal scroll to whole pages, each itemCountPerPageCol cells
 * wide. Start links this component to the panel, and Init must run after that to set the page
 * width and the last page index. Press turns a release into a page step, and SetPage and Repostion
 * spring the panel to x = -page * pageWidth.
 */
using UnityEngine;

public class UICenterOnPage : MonoBehaviour
{
    public float springStrength = 8.0f;
    public float distance = 100f;
	public UIPageHUD pageHUD ;
    
    UIDraggablePanel    mScrollView = null;
    int                 currentPage = 0;
    int                 maxPage = 0;

    Vector3             pressTouchPos;

    float               pageWidth = 0.0f;

    void Start () 
    {
		mScrollView = GetComponent<UIDraggablePanel>() ;
		mScrollView.centerOnPage = this ;
	}

    public void Init()
    {
        float width = mScrollView.bounds.size.x - mScrollView.margin.Width();
        pageWidth = mScrollView.itemCountPerPageCol * mScrollView.CellWidth;

        currentPage = CalcCurrentPage();
        // The last page index is the usable content width divided by the page width, truncated,
        // minus one. For example, a width of 1000 and a pageWidth of 300 give 3 - 1 = 2, so the
        // pages are 0 to 2.
        maxPage = ProjectA.Util.MinusToZero( (int)(width / pageWidth) - 1 );
		if( null != pageHUD ) 
			pageHUD.Init( 0, maxPage ) ;
    }

    public void Press(bool pressed)
    {
        if( pressed )
            pressTouchPos = TouchUtil.TouchPosition ;
        else
        {
            Vector3 dir = pressTouchPos - TouchUtil.TouchPosition ;
            // A drag of at most distance changes no page. Forcing SetPage makes the panel spring
            // back to the current page.
            if( Mathf.Abs(dir.x) <= distance )
            {
                SetPage( currentPage, true ) ;
                return ;
            }

            dir = dir.normalized ;
            // The direction is the press position minus the release position, so a finger moving
            // left gives a positive x and the next page.
            if( dir.x > 0 )
                this.NextPage();
            else if( dir.x < 0 )
                this.PrevPage();
            else
                SetPage( currentPage, true ) ;
        }
    }


    public void PrevPage()
    {
        SetPage( currentPage - 1, false ) ;
    }

    public void NextPage()
    {
        SetPage( currentPage + 1, false ) ;
    }

    public void SetPage(int newPage, bool force = false )
    {
        newPage = Mathf.Clamp( newPage, 0, maxPage ) ;
        // With force set, the spring runs again even when the page is unchanged.
        if( currentPage == newPage && false == force )
            return ;

        currentPage = newPage ;        

        // 위치 계산
        Vector3 pos = mScrollView.transform.localPosition ;
        pos.x = currentPage * -pageWidth ;

        SpringPanel.Begin( mScrollView.panel.cachedGameObject, pos, springStrength, mScrollView.UpdateCurrentPosition, null ) ;
    }

    public int CalcCurrentPage()
    {
        float curPos = -mScrollView.transform.localPosition.x ;
        float page = curPos / pageWidth ;

        int val = (int)page ;
        // A position of 1.995 pages truncates to 1. Being within 0.01 of 2 turns it into 2, so
        // float drift just below a boundary still counts as that page.
        if( MathUtil.NearlyEqual(page, val + 1, 0.01f ) )
        {
            val += 1 ;
        }
        return val ;
    }

    public void Repostion()
    {
        float curPos = -mScrollView.transform.localPosition.x ;
        float page = curPos / pageWidth ;
        int val = (int)page ;
        // This rounds to the nearest page: 1.6 becomes 2, and -1.6 becomes -2. Unlike SetPage, the
        // result is not clamped to 0..maxPage.
        float mod = page - val ;
        if( mod > 0.5f )
            val++ ;
        else if( mod < -0.5f )
            val-- ;

        currentPage = val ;

        Vector3 pos = mScrollView.transform.localPosition ;
        pos.x = currentPage * -pageWidth ;

        SpringPanel.Begin( mScrollView.panel.cachedGameObject, pos, springStrength, mScrollView.UpdateCurrentPosition, null ) ;
    }
}
